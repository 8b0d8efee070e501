/*
 * Holds the selected color string for a color dialog; SetModel and GetModel route the base class's
 * model through SelectedColor.
 */
using Common;
using System;

namespace ZenreVex.Common
{
    public class ColorDialogViewModel : ViewModelBase<string>
    {
        #region Fields
        string _selectedColor;
        #endregion

        /// <summary>
        /// Starts with an empty handler, so it can be invoked without subscribers.
        /// </summary>
        public event EventHandler<SingleValueEventArgs<string>> SelectedColorChanged = delegate { };

        public ColorDialogViewModel(string model) : base(model)
        {
        }

        public override void SetModel(string model)
        {
            SelectedColor = model;
        }

        public override string GetModel(string model)
        {
            return SelectedColor;
        }

        #region Properties
        public string SelectedColor
        {
            get
            {
                return _selectedColor;
            }

            set
            {
                // Strings compare by value, so assigning an equal color skips
                // SelectedColorChanged, while PropertyChanged is raised on every set.
                bool isColorChanged = _selectedColor != value;
                _selectedColor = value;

                if (isColorChanged)
                {
                    SelectedColorChanged?.Invoke(this, new SingleValueEventArgs<string>(value));
                }
                RaisePropertyChanged("SelectedColor");
            }
        }
        #endregion
    }
}
