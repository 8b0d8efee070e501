/*
 * Backs a bet sizing tab for one filter. SetModel wraps the filter's bet sizing options in a list
 * view model that shares the tab's undo/redo manager, and GetModel writes that list's contents
 * back into a filter. IsDefault tracks whether the list is empty and is refreshed on load and on
 * every change to the list's items. Setting IsSelected from false to true raises the Selected
 * event with the tab itself.
 */
using System;
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.Config;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    public class BetSizingTabViewModel : global::Common.ViewModelBase<Filter>, IUndoRedoScope, ISelectable
    {
        #region Private members

        private bool isDefault;
        private bool isSelected;
        private ListViewModel<BetSizingOption, BetSizingOptionViewModel> betSizingOptions;

        #endregion

		
        #region BaseViewModel

        /// <summary>
        /// The manager comes before SetModel, which hands it to the list.
        /// </summary>
        public BetSizingTabViewModel(Filter model, UndoRedoManager undoRedoManager)
        {
            UndoRedoManager = undoRedoManager;
            Model = model;
            SetModel(model);
        }

        /// <summary>
        /// Fill the property using the model.
        /// </summary>
        public override void SetModel(Filter model)
        {
            // A new BetSizingListViewModel is built on every call and replaces the previous list;
            // it receives UndoRedoManager, which is null unless it was assigned first.
            this.BetSizingOptions = new BetSizingListViewModel(model.BetSizing.BetSizingOptions, this.UndoRedoManager);

            this.SetDefaultStatus();

            // Subscribed after the initial SetDefaultStatus, so IsDefault is correct at load and
            // then follows each add, remove or reset of the items.
            this.BetSizingOptions.Items.CollectionChanged += OnBetSizingOptionsChanged;
        }

        /// <summary>
        /// Get model using properties.
        /// </summary>
        public override Filter GetModel(Filter model)
        {
        	
            // The filter's whole option list is replaced by what the list view model returns, and
            // the same filter instance is returned.
            List<BetSizingOption> list = this.BetSizingOptions.GetModel();
            model.BetSizing.BetSizingOptions = list;
           
            return model;
        }
        

        public UndoRedoManager UndoRedoManager { get; set; }

        #endregion
		
        #region Properties
		
        public ListViewModel<BetSizingOption, BetSizingOptionViewModel> BetSizingOptions
        {
            get { return betSizingOptions; }
            set
            {
                this.betSizingOptions = value;
                this.RaisePropertyChanged("BetSizingOptions");
            }
        }
        
        public bool IsDefault
        {
            get { return isDefault; }
            set
            {
                this.isDefault = value;
                this.RaisePropertyChanged("IsDefault");
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                // Selected fires only on a change from false to true, and before the IsSelected
                // notification; setting true again or setting false raises only the notification.
                bool isChanged = this.isSelected != value;
                this.isSelected = value;
                if (isChanged && value)
                {
                    this.Selected(this);
                }
                this.RaisePropertyChanged("IsSelected");
            }
        }
		
		
        /// <summary>
        /// Starts with an empty handler, so Selected can be invoked without a null check even when
        /// nobody has subscribed.
        /// </summary>
        public event Action<BetSizingTabViewModel> Selected = (d) => { };
        
        #endregion
		
        #region Methods

        void SetDefaultStatus()
        {
            // Example: zero items gives IsDefault true, and the first added item flips it to
            // false; the comparison avoids raising an IsDefault notification when nothing changed.
            bool isEmpty = this.BetSizingOptions.Items.Count == 0;
            if (this.IsDefault != isEmpty)
            {
                this.IsDefault = isEmpty;
            }
        }	
        
        void OnBetSizingOptionsChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            this.SetDefaultStatus();
        }
        #endregion
	
	}
}
