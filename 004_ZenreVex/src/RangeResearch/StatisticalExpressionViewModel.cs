/*
 * Holds the text of a stat expression for editing and tracks whether its current text passed
 * StatisticalExpressionHelper.Verify. The text is handed back as the model trimmed, or as null
 * when blank.
 */
using System.Windows.Input;
using Common;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// An expression over stats (see StatisticalExpressionHelper), checked by VerifyCommand.
    /// </summary>
    public class StatisticalExpressionViewModel : ViewModelBase<string>
    {
        private string value;
        private bool isVerified;

        /// <summary>
        /// SetModel goes through Value, so a view model built with a model starts unverified.
        /// </summary>
        public StatisticalExpressionViewModel(string model, bool setModel = true, object parent = null)
        {
            Model = model;
            Parent = parent;
            if (setModel)
                SetModel(model);
        }

        /// <summary>
        /// The expression must give true or false.
        /// </summary>
        public bool ShouldBeBoolean { get; set; }

        /// <summary>
        /// A change must be verified again.
        /// </summary>
        public string Value
        {
            get { return value; }
            set
            {
                this.value = value;
                IsVerified = false;
                RaisePropertyChanged("Value");
            }
        }

        public bool IsVerified
        {
            get { return isVerified; }
            set
            {
                isVerified = value;
                RaisePropertyChanged("IsVerified");
            }
        }

        /// <summary>
        /// A new command is made on each read. Its result replaces IsVerified, so a failed check
        /// clears an earlier success.
        /// </summary>
        public ICommand VerifyCommand => new RelayCommand(() => IsVerified = StatisticalExpressionHelper.Verify(Value, ShouldBeBoolean));

        public override void SetModel(string model)
        {
            Value = model;
        }

        public override string GetModel(string model)
        {
            // The argument is not used; whitespace-only text gives null.
            return string.IsNullOrWhiteSpace(Value) ? null : Value.Trim();
        }
    }
}
