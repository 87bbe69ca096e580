/*
 * Validates a value as an int and supports chained range checks. Each check runs only while the
 * input is non-empty, ValidationCondition is true and no earlier check has failed, so the first
 * failure's message is the one kept.
 */
using System;
using System.Text;

namespace Tallarex.PresentationLayer.Assets.Validation
{
    public class IntegerValidationRule : ValidationBaseRule
    {
        private int input;
        private bool canBeEmpty;
        private bool empty;

        public IntegerValidationRule(object input, bool canBeEmpty = false) : base(input)
        {
            empty = false;
            this.canBeEmpty = canBeEmpty;
            // Null and the empty string count as empty. Whitespace does not and fails parsing, and
            // values outside the int range, such as "3000000000", also fail TryParse.
            if (input != null && input.ToString() != "")
            {
                if (!int.TryParse(input.ToString(), out this.input))
                {
                    DefaultMessage = Resources.Language.ResourceManager.GetString("MustBeIntegerNumber");
                    IsValid = false;
                    return;
                }
            }
            else
            {
                // With canBeEmpty true, an empty input only marks the rule empty; IsValid keeps
                // whatever value the base set, and every later check is skipped.
                if (!canBeEmpty)
                {
                    DefaultMessage = Resources.Language.ResourceManager.GetString("MustBeIntegerNumber");
                    IsValid = false;
                    return;
                }
                else
                    empty = true;
            }
        }

        /// <summary>
        /// validationCondition is called once here; later changes in what it would return do not
        /// affect this rule.
        /// </summary>
        public IntegerValidationRule(object input, Func<bool> validationCondition, bool canBeEmpty = false) : this(input, canBeEmpty)
        {
            ValidationCondition = validationCondition();
        }

        /// <summary>
        /// Example: for input "0", GreaterThanZero().LessThan(10) fails here with the
        /// GreaterThanZero message, and LessThan is skipped.
        /// </summary>
        public IntegerValidationRule GreaterThanZero()
        {
            if (!empty && ValidationCondition && IsValid)
            {
                IsValid = input > 0;
                if (!IsValid)
                    DefaultMessage = Resources.Language.ResourceManager.GetString("GreaterThanZero");
            }
            return this;
        }

        /// <summary>
        /// withEqual makes the limit inclusive. With limit 10, input 10 passes when withEqual is
        /// true and fails otherwise; input 11 fails either way.
        /// </summary>
        public IntegerValidationRule LessThan(int limit, bool withEqual = false)
        {
            if (!empty && ValidationCondition && IsValid)
                if (withEqual)
                {
                    if (input > limit)
                    {
                        IsValid = false;
                        DefaultMessage = Resources.Language.ResourceManager.GetString("LessOrEqualThen") + " " + limit;
                    }
                }
                else
                {
                    if (input >= limit)
                    {
                        IsValid = false;
                        DefaultMessage = Resources.Validation.ResourceManager.GetString("LessThan") + " " + limit;
                    }
                }
            return this;
        }

        /// <summary>
        /// Mirrors LessThan: with limit 0, input 0 passes only when withEqual is true.
        /// </summary>
        public IntegerValidationRule GreaterThan(int limit, bool withEqual = false)
        {
            if (!empty && ValidationCondition && IsValid)
                if (withEqual)
                {
                    if (input < limit)
                    {
                        IsValid = false;
                        DefaultMessage = Resources.Language.ResourceManager.GetString("GreaterOrEqualThan") + " " + limit;
                    }
                }
                else
                {
                    if (input <= limit)
                    {
                        IsValid = false;
                        DefaultMessage = Resources.Language.ResourceManager.GetString("GreaterThan") + " " + limit;
                    }
                }
            return this;
        }
    }
}
