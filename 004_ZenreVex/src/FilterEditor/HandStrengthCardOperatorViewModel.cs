/*
 * A view model that edits one HandStrengthCardOperator and exposes the chosen operator, the
 * operators to choose from and a selection flag as properties that raise change notifications.
 * SetModel copies the model's operator into SelectedOperator, and GetModel writes it back, so
 * edits reach a model only when GetModel is called.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    public class HandStrengthCardOperatorViewModel : ViewModelBase<HandStrengthCardOperator>, ISelectable
    {
        private readonly UndoRedoManager _undoRedoManager;

        private HandStrengthOperators _selectedOperator;
        private List<HandStrengthOperators> _availableOperators;
        private bool _isSelected;

        public HandStrengthCardOperatorViewModel(HandStrengthCardOperator model) : base(model)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SetModel(HandStrengthCardOperator model)
        {
            SelectedOperator = model.Operator;
        }

        /// <summary>
        /// Mutates and returns the same instance it is given rather than building a new one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override HandStrengthCardOperator GetModel(HandStrengthCardOperator model)
        {
            model.Operator = SelectedOperator;
            return model;
        }

        public HandStrengthOperators SelectedOperator
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _selectedOperator; }
            // Raises the notification on every assignment, even when the value is unchanged.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _selectedOperator = value;
                RaisePropertyChanged(nameof(SelectedOperator));
            }
        }

        public List<HandStrengthOperators> AvailableOperators
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _availableOperators; }
            // Only replacing the whole list notifies; adding or removing items in the current List
            // raises nothing.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _availableOperators = value;
                RaisePropertyChanged(nameof(AvailableOperators));
            }
        }

        public bool IsSelected
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isSelected; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }
    }
}
