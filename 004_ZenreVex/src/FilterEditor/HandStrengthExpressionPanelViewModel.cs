using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Edits a hand-strength card: its cells, joined in order by operators. Adding and removing a
    /// cell is undoable.
    /// </summary>
    public class HandStrengthExpressionPanelViewModel : ViewModelBase<HandStrengthCard>
    {
        public HandStrengthExpressionPanelViewModel(HandStrengthCard model, UndoRedoManager undoRedoManager, bool isEditable)
        {
            UndoRedoManager = undoRedoManager;
            Model = model;
            SetModel(model);
        }

        public UndoRedoManager UndoRedoManager { get; }

        public ObservableCollection<HandStrengthCardCell> Cells { get; } = new ObservableCollection<HandStrengthCardCell>();

        /// <summary>
        /// Operators[i] joins Cells[i] and Cells[i + 1].
        /// </summary>
        public ObservableCollection<HandStrengthCardOperatorViewModel> Operators { get; } = new ObservableCollection<HandStrengthCardOperatorViewModel>();

        public bool IsDefault => Cells.Count == 0;

        /// <summary>
        /// A second and later cell is joined to the one before it by the operator.
        /// </summary>
        public void AddCell(HandStrengthCardCell cell, HandStrengthOperators joinOperator)
        {
            if (Cells.Count > 0)
                Operators.Add(new HandStrengthCardOperatorViewModel(new HandStrengthCardOperator { Operator = joinOperator }));
            Cells.Add(cell);
            RaisePropertyChanged(nameof(IsDefault));
            UndoRedoManager?.Push<HandStrengthExpressionPanelViewModel>(x => x.RemoveLastCell(), this);
        }

        public void RemoveLastCell()
        {
            if (Cells.Count == 0)
                return;
            var cell = Cells.Last();
            var joinOperator = Operators.LastOrDefault()?.SelectedOperator ?? HandStrengthOperators.And;
            Cells.RemoveAt(Cells.Count - 1);
            if (Operators.Count > 0)
                Operators.RemoveAt(Operators.Count - 1);
            RaisePropertyChanged(nameof(IsDefault));
            UndoRedoManager?.Push<HandStrengthExpressionPanelViewModel>(x => x.AddCell(cell, joinOperator), this);
        }

        public override void SetModel(HandStrengthCard model)
        {
            Cells.Clear();
            Operators.Clear();
            foreach (var cell in model.Cells)
                Cells.Add(cell);
            foreach (var joinOperator in model.Operators)
                Operators.Add(new HandStrengthCardOperatorViewModel(joinOperator));
        }

        public override HandStrengthCard GetModel(HandStrengthCard model)
        {
            return new HandStrengthCard
            {
                Cells = Cells.ToList(),
                Operators = Operators.Select(x => x.GetModel(new HandStrengthCardOperator())).ToList()
            };
        }
    }
}
