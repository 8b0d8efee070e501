/*
 * Keeps a Filter's preflop range as 169 on/off chart cells. SetModel spreads the model's cell
 * indices into the array, and GetModel writes the set cells back in ascending order.
 */
using System;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// The preflop tab: the player's hole cards as cells of the 13x13 hand chart (row * 13 +
    /// column); none selected: any cards.
    /// </summary>
    public class PreflopTabViewModel : ViewModelBase<Filter>, ISelectable
    {
        /// <summary>
        /// The chart has 13 rows and 13 columns, so the cell at row 2, column 3 is 2 * 13 + 3 = 29.
        /// </summary>
        public const int CellsCount = 169;

        private bool isSelected;

        public PreflopTabViewModel(Filter model, bool isEditable) : base(model)
        {
        }

        public event Action<PreflopTabViewModel> Selected = tab => { };

        public bool[] Cells { get; private set; }

        public bool IsDefault => !Cells.Any(x => x);

        public bool IsSelected
        {
            get => isSelected;
            set
            {
                bool changed = isSelected != value;
                isSelected = value;
                // Selected fires only when the value changes from false to true, but
                // PropertyChanged is raised on every set.
                if (changed && value)
                    Selected(this);
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public override void SetModel(Filter model)
        {
            // The array is new on each call, so cells of an earlier model never carry over; an
            // index outside 0..168 throws.
            Cells = new bool[CellsCount];
            foreach (var cell in model.PreflopRange)
                Cells[cell] = true;
        }

        public override Filter GetModel(Filter model)
        {
            model.PreflopRange = Enumerable.Range(0, CellsCount).Where(x => Cells[x]).ToList();
            return model;
        }
    }
}
