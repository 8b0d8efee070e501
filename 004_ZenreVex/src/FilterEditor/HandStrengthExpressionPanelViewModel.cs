/*
 * Edits a hand-strength condition as a tree of cards. Each card holds its cells, then its nested
 * cards, with an operator between each two neighbouring items. The panel owns the root card at
 * tree level 0, and each card builds its children one level deeper. Adding appends an item with an
 * operator to the item before it; a card's first item gets none. Removing takes one operator away.
 * Each change pushes its opposite on the shared undo manager when there is one.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// Edits a hand-strength card and the cards nested in it.
    /// </summary>
    public class HandStrengthExpressionPanelViewModel : ViewModelBase<HandStrengthCard>
    {
        private HandStrengthCardViewModel rootCard;

        public HandStrengthExpressionPanelViewModel(HandStrengthCard model, UndoRedoManager undoRedoManager, bool isEditable)
        {
            // Set before SetModel, because the root card is built with this manager.
            UndoRedoManager = undoRedoManager;
            Model = model;
            SetModel(model);
        }

        public UndoRedoManager UndoRedoManager { get; }

        public HandStrengthCardViewModel RootCard
        {
            get => rootCard;
            private set { rootCard = value; RaisePropertyChanged(nameof(RootCard)); }
        }

        /// <summary>
        /// The depth of the deepest card; the root card is at 0.
        /// </summary>
        public int MaxCardsTreeLevel => RootCard.GetAllCards().MaxOrDefault(x => x.TreeLevel);

        /// <summary>
        /// Builds the whole tree's model on each read to check it.
        /// </summary>
        public bool IsDefault => RootCard.GetModel().IsEmpty;

        public override void SetModel(HandStrengthCard model)
        {
            // Replaces the root card and its whole subtree, dropping the earlier view models.
            RootCard = new HandStrengthCardViewModel(model, 0, UndoRedoManager) { Parent = this };
        }

        public override HandStrengthCard GetModel(HandStrengthCard model)
        {
            // Ignores the model passed in and gives a new tree built from the view models.
            return RootCard.GetModel();
        }
    }

    /// <summary>
    /// A card of a hand-strength condition: its cells and nested cards, joined by operators.
    /// Adding and removing a cell or a card is undoable.
    /// </summary>
    public class HandStrengthCardViewModel : ViewModelBase<HandStrengthCard>
    {
        public HandStrengthCardViewModel(HandStrengthCard model, int treeLevel, UndoRedoManager undoRedoManager)
        {
            // Both are set before SetModel, which builds the children at TreeLevel + 1 with the
            // same manager.
            TreeLevel = treeLevel;
            UndoRedoManager = undoRedoManager;
            Model = model;
            SetModel(model);
        }

        public int TreeLevel { get; }

        public UndoRedoManager UndoRedoManager { get; }

        public ObservableCollection<HandStrengthCardCellViewModel> Cells { get; } = new ObservableCollection<HandStrengthCardCellViewModel>();

        public ObservableCollection<HandStrengthCardViewModel> Cards { get; } = new ObservableCollection<HandStrengthCardViewModel>();

        /// <summary>
        /// Operators[i] joins the i-th and the (i + 1)-th of the cells followed by the cards.
        /// </summary>
        public ObservableCollection<HandStrengthCardOperatorViewModel> Operators { get; } = new ObservableCollection<HandStrengthCardOperatorViewModel>();

        /// <summary>
        /// This card and every card under it.
        /// </summary>
        public IEnumerable<HandStrengthCardViewModel> GetAllCards()
        {
            // Depth first, each card before the cards under it.
            return new[] { this }.Concat(Cards.SelectMany(x => x.GetAllCards()));
        }

        public void AddCell(HandStrengthCardCell cell, HandStrengthOperators joinOperator)
        {
            // The operator is made before the cell is added, so it is null only when the card was
            // empty. With cells [A,B], a card [K] and operators [o1 (A-B), o2 (B-K)], adding C
            // inserts the new operator at index 1, giving [o1, new (B-C), o2 (C-K)].
            InsertCell(Cells.Count, new HandStrengthCardCellViewModel(cell) { Parent = this }, CreateJoinOperator(joinOperator));
        }

        public HandStrengthCardViewModel AddCard(HandStrengthOperators joinOperator)
        {
            // The new card is empty, one level deeper, and shares this card's undo manager.
            var card = new HandStrengthCardViewModel(new HandStrengthCard(), TreeLevel + 1, UndoRedoManager) { Parent = this };
            InsertCard(Cards.Count, card, CreateJoinOperator(joinOperator));
            return card;
        }

        public void Remove(HandStrengthCardCellViewModel cell)
        {
            int index = Cells.IndexOf(cell);
            // With cells [A,B,C] and operators [AND, OR], removing B takes AND and leaves OR
            // joining A and C. Undo puts B back at index 1 and AND back at Operators[0].
            var joinOperator = RemoveOperatorAt(index);
            Cells.RemoveAt(index);
            UndoRedoManager?.Push<HandStrengthCardViewModel>(x => x.InsertCell(index, cell, joinOperator), this);
        }

        public void Remove(HandStrengthCardViewModel card)
        {
            int index = Cards.IndexOf(card);
            // A card's position among all items counts every cell before it.
            var joinOperator = RemoveOperatorAt(Cells.Count + index);
            Cards.RemoveAt(index);
            UndoRedoManager?.Push<HandStrengthCardViewModel>(x => x.InsertCard(index, card, joinOperator), this);
        }

        public override void SetModel(HandStrengthCard model)
        {
            // Rebuilds the collections from the model and pushes nothing to the undo manager.
            // Operators are taken as stored, and their count is not checked against the items.
            Cells.Clear();
            Cards.Clear();
            Operators.Clear();
            foreach (var cell in model.Cells)
                Cells.Add(new HandStrengthCardCellViewModel(cell) { Parent = this });
            foreach (var card in model.Cards)
                Cards.Add(new HandStrengthCardViewModel(card, TreeLevel + 1, UndoRedoManager) { Parent = this });
            foreach (var joinOperator in model.Operators)
                Operators.Add(new HandStrengthCardOperatorViewModel(joinOperator) { Parent = this });
        }

        public override HandStrengthCard GetModel(HandStrengthCard model)
        {
            // Ignores the model passed in and builds a new card from the cells, nested cards and
            // operators.
            return new HandStrengthCard
            {
                Cells = Cells.Select(x => x.GetModel()).ToList(),
                Cards = Cards.Select(x => x.GetModel()).ToList(),
                Operators = Operators.Select(x => x.GetModel(new HandStrengthCardOperator())).ToList()
            };
        }

        private void InsertCell(int index, HandStrengthCardCellViewModel cell, HandStrengthCardOperatorViewModel joinOperator)
        {
            InsertOperatorAt(index, joinOperator);
            Cells.Insert(index, cell);
            // Pushes Remove as the opposite, and Remove pushes this insert back with the same
            // index and operator, so undo and redo alternate between the two.
            UndoRedoManager?.Push<HandStrengthCardViewModel>(x => x.Remove(cell), this);
        }

        private void InsertCard(int index, HandStrengthCardViewModel card, HandStrengthCardOperatorViewModel joinOperator)
        {
            // The operator's position is shifted by the cell count, because cards follow the
            // cells.
            InsertOperatorAt(Cells.Count + index, joinOperator);
            Cards.Insert(index, card);
            UndoRedoManager?.Push<HandStrengthCardViewModel>(x => x.Remove(card), this);
        }

        /// <summary>
        /// The first item of a card needs no operator.
        /// </summary>
        private HandStrengthCardOperatorViewModel CreateJoinOperator(HandStrengthOperators joinOperator)
        {
            // Counts the items before the new one is added; an empty card means the new item is
            // first and needs no operator.
            return Cells.Count + Cards.Count == 0 ? null : new HandStrengthCardOperatorViewModel(new HandStrengthCardOperator { Operator = joinOperator }) { Parent = this };
        }

        /// <summary>
        /// Removes the operator that joins the item at position (cells, then cards) to the one
        /// before it, or to the one after it for the first item, and gives it; null when there is
        /// none.
        /// </summary>
        private HandStrengthCardOperatorViewModel RemoveOperatorAt(int position)
        {
            if (Operators.Count == 0)
                return null;
            // For position 0 this takes Operators[0], the one joining the first item to the
            // second; otherwise it takes the one before the item.
            int index = System.Math.Max(0, position - 1);
            var joinOperator = Operators[index];
            Operators.RemoveAt(index);
            return joinOperator;
        }

        private void InsertOperatorAt(int position, HandStrengthCardOperatorViewModel joinOperator)
        {
            // A null operator, given to the first item of an empty card, inserts nothing.
            if (joinOperator != null)
                Operators.Insert(System.Math.Max(0, position - 1), joinOperator);
        }
    }

    /// <summary>
    /// A cell of a hand-strength card.
    /// </summary>
    public class HandStrengthCardCellViewModel : ViewModelBase<HandStrengthCardCell>
    {
        public HandStrengthCardCellViewModel(HandStrengthCardCell model) : base(model)
        {
        }

        public HandStrengthCardViewModel ParentCard => Parent as HandStrengthCardViewModel;

        /// <summary>
        /// A cell keeps no edited state of its own, so there is nothing to load.
        /// </summary>
        public override void SetModel(HandStrengthCardCell model)
        {
        }

        public override HandStrengthCardCell GetModel(HandStrengthCardCell model)
        {
            // Gives back the model it is passed, unchanged.
            return model;
        }
    }
}
