/*
 * View model for the hand strength tab. It wraps the filter's HandStrengthCard, or a new one if
 * the filter has none, in an expression panel that shares the tab's UndoRedoManager. On GetModel
 * it writes the edited card back and replaces an empty result with a fresh card. Selected is
 * raised only when IsSelected turns from false to true.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;
using System;

namespace ZenreVex.FilterEditor
{
    public class HandStrengthTabViewModel : ViewModelBase<Filter>, ZenreVex.Common.ISelectable, IUndoRedoScope
    {
        public UndoRedoManager UndoRedoManager { get; set; }

        /// <summary>
        /// The empty default handler means Selected(this) can be invoked without a null check.
        /// </summary>
        public event Action<HandStrengthTabViewModel> Selected = tab => { };

        public HandStrengthTabViewModel(Filter model, UndoRedoManager undoRedoManager, bool isEditable, object parent)
        {
            UndoRedoManager = undoRedoManager;
            Parent = parent;
            Model = model;
            SetModel(model);
        }

        public override void SetModel(Filter model)
        {
            // The panel always has a card to edit, even when the filter has none.
            ExpressionPanelPanel = model.HandStregth.Card != null ? new HandStrengthExpressionPanelViewModel(model.HandStregth.Card, UndoRedoManager, true) : new HandStrengthExpressionPanelViewModel(new HandStrengthCard(), UndoRedoManager, true);
        }

        public override Filter GetModel(Filter model)
        {
            HandStrengthCard handStrengthCard = ExpressionPanelPanel.GetModel();

            // A null or empty expression is stored as a new blank card instead of as null.
            if (handStrengthCard == null || handStrengthCard.IsEmpty)
                model.HandStregth.Card = new HandStrengthCard();
            else
                model.HandStregth.Card = handStrengthCard;
            
            return model;
        }

        private bool isSelected;
        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Selecting an already selected tab does not raise Selected again.
                bool changed = isSelected != value;
                isSelected = value;
                if (changed && value)
                    Selected(this);
                RaisePropertyChanged("IsSelected");
            }
        }

        public bool IsDefault => ExpressionPanelPanel.IsDefault;

        private HandStrengthExpressionPanelViewModel expressionPanelPanel;
        public HandStrengthExpressionPanelViewModel ExpressionPanelPanel
        {
            get { return expressionPanelPanel; }
            set
            {
                expressionPanelPanel = value;
                RaisePropertyChanged("ExpressionPanelPanel");
            }
        }
    }
}
