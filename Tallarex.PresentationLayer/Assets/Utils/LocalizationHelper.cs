/*
 * Chooses the application culture from the "language" app setting, falling back to en-US when the
 * key is missing or names no valid culture. The culture is applied to the calling thread and,
 * optionally, to the WPF element language.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Markup;
using System.Configuration;
using NLog;

namespace Tallarex.PresentationLayer.Assets.Utils
{
    class LocalizationHelper
    {
        private readonly static Logger logger = LogManager.GetCurrentClassLogger();
        private readonly static string DEFAULT_CULTURE = "en-US";

        public static CultureInfo LANGUAGE_CULTURE { get; private set; }
        public static CultureInfo CURRENT_CULTURE { get { return CultureInfo.CurrentCulture; } }
        
        public static void InitializeCulture(bool withFramework = true)
        {
            try
            {
                string lang = ConfigurationManager.AppSettings["language"];
                if (lang == null)
                    LANGUAGE_CULTURE = new CultureInfo(DEFAULT_CULTURE);
                else
                    LANGUAGE_CULTURE = new CultureInfo(lang);
            }
            catch (Exception ex)
            {
                logger.Warn("Error when culture for thread set: " + ex.ToString() + "\nSetting default culture: " + DEFAULT_CULTURE);
                LANGUAGE_CULTURE = new CultureInfo(DEFAULT_CULTURE);
            }
            // Only the calling thread's cultures change. CURRENT_CULTURE reads
            // CultureInfo.CurrentCulture, so it matches LANGUAGE_CULTURE only on that thread.
            Thread.CurrentThread.CurrentCulture = LANGUAGE_CULTURE;
            Thread.CurrentThread.CurrentUICulture = LANGUAGE_CULTURE;

            // WPF metadata for a type can be overridden only once, so a second call with
            // withFramework true throws.
            if (withFramework)
                FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement), new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
        }

    }
}
