/*
 * Edits one bet sizing option by copying its fields into bindable properties with SetModel and
 * writing them back into a model with GetModel. Each property setter raises a change notification
 * under its own name. The four reference flags InBB, InM, ToPot and ToPrevAction clear one another
 * when one is set to true outside SetModel. The settingModel flag switches that clearing off
 * during SetModel, so model values load unchanged. GetModel expects SetModel to have run first,
 * because it reads both range view models that SetModel creates.
 */
using System.Collections.Generic;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.FilterEditor
{
    public class BetSizingOptionViewModel : global::Common.ViewModelBase<BetSizingOption>
    {
        #region Members

        /// <summary>
        /// True only while SetModel copies the model in; the four reference-flag setters check it
        /// so they skip clearing the other flags during a load.
        /// </summary>
        private bool settingModel;
        private List<ActionTypes> availableActionTypes;
        private List<HandStage> availableHandStages;
        private string description;
        private ActionTypes actionType;
        private HandStage handStage;
        private RangeViewModel amountToXRange;
        private RangeViewModel effStacksizeToXRange;
        private bool isAllin;
        private bool isNotAllin;
        private bool inBB;
        private bool inM;
        private bool toPot;
        private bool toPrevAction;
       

        #endregion

        #region constructor

        public BetSizingOptionViewModel() : base(null)
        {
            
        }

        #endregion


        #region BaseViewModel

        public override void SetModel(BetSizingOption model)
        {
            // Set before any flag is assigned, so a model with, say, both InBB and ToPot true
            // keeps both instead of the later assignment clearing the earlier one.
            this.settingModel = true;
        	this.Description = model.Description;
        	this.ActionType = model.ActionType;
        	this.HandStage = model.HandStage;
        	// Fresh range view models are built from the model's ranges on every load; the model's
        	// AmountRange feeds the property named AmountToXRange.
        	this.AmountToXRange = new RangeViewModel(model.AmountRange);
        	this.EffStacksizeToXRange = new RangeViewModel(model.StacksizeToXRange);
        	this.IsAllin = model.IsAllin;
        	this.IsNotAllin = model.NotAllin;
        		
        	this.InBB = model.InBB;
        	this.InM = model.InM;
        	this.ToPot = model.ToPot;
        	this.ToPrevAction = model.ToPrevAction;
        	// Once this is cleared, a user change to a reference flag clears the other three
        	// again.
        	this.settingModel = false;
        }

		/// <summary>
		/// Writes into and returns the same model instance that was passed in; the ranges come from
		/// the range view models' own GetModel, so both must already exist from SetModel or this
		/// throws a NullReferenceException.
		/// </summary>
		public override BetSizingOption GetModel(BetSizingOption model)
        {
        	model.Description = this.Description;
        	model.ActionType = this.ActionType;
        	model.HandStage = this.HandStage;
        	model.AmountRange = this.AmountToXRange.GetModel();
        	model.StacksizeToXRange = this.EffStacksizeToXRange.GetModel();
        	model.IsAllin = this.IsAllin;
        	model.NotAllin = IsNotAllin;
        		
    		model.InBB = InBB;
    		model.InM = InM;
    		model.ToPot = ToPot;
    		model.ToPrevAction = ToPrevAction;			
			
        	return model;
        }
		
        #endregion
		
        #region Properties
        /// <summary>
        /// Unlike the other properties, this setter and the AvailableHandStages setter raise no
        /// change notification, so a later reassignment is not announced to bindings.
        /// </summary>
        public List<ActionTypes> AvailableActionTypes
        {
            get { return availableActionTypes; }
            set { availableActionTypes = value; }
        }

        public List<HandStage> AvailableHandStages
        {
            get { return availableHandStages; }
            set { availableHandStages = value; }
        }

        public string Description
        {
            get { return description; }
            set
            {
                this.description = value;
                this.RaisePropertyChanged("Description");
            }
        }

        public ActionTypes ActionType
        {
            get { return actionType; }
            set
            {
                this.actionType = value;
                this.RaisePropertyChanged("ActionType");
            }
        }

        public HandStage HandStage
        {
            get { return handStage; }
            set
            {
                this.handStage = value;
                this.RaisePropertyChanged("HandStage");
            }
        }

        public RangeViewModel AmountToXRange
        {
            get { return amountToXRange; }
            set
            {
                this.amountToXRange = value;
                this.RaisePropertyChanged("AmountToXRange");
            }
        }

        public RangeViewModel EffStacksizeToXRange
        {
            get { return effStacksizeToXRange; }
            set
            {
                this.effStacksizeToXRange = value;
                this.RaisePropertyChanged("EffStacksizeToXRange");
            }
        }

        public bool IsAllin
        {
            get { return isAllin; }
            set
            {
                this.isAllin = value;
                this.RaisePropertyChanged("IsAllin");
            }
        }
        

        public bool IsNotAllin
        {
            get { return isNotAllin; }
            set
            {
            	this.isNotAllin = value;
                this.RaisePropertyChanged("IsNotAllin");
            }
        }
       
        public bool ToPot
        {
            get { return toPot; }
            set
            {
            	this.toPot = value;
                this.RaisePropertyChanged("ToPot");
        		// Uses & rather than &&, so both operands are evaluated, with the same result.
        		// Example: with InBB true, setting ToPot true stores it and then sets InBB, InM
        		// and ToPrevAction to false; those setters receive false, so they clear nothing
        		// further, and ToPot is left as the only true flag.
        		if (!this.settingModel & value)
        		{
        			this.InBB = false;
        			this.InM = false;
        			this.ToPrevAction = false;
        		}
            }
        }
  		
        public bool InM
        {
            get { return inM; }
            set
            {
				this.inM = value;
                this.RaisePropertyChanged("InM");
        		// Same exclusive rule: setting InM to true outside SetModel turns InBB, ToPot and
        		// ToPrevAction off.
        		if (!this.settingModel & value)
        		{
        			this.InBB = false;
        			this.ToPot = false;
        			this.ToPrevAction = false;
        		}
            }
        }      
        
        public bool InBB
        {
            get { return inBB; }
            set
            {
        		this.inBB = value;
                this.RaisePropertyChanged("InBB");
        		// Setting InBB to true outside SetModel turns off InM, ToPot and ToPrevAction.
        		if (!this.settingModel & value)
        		{
        			this.InM = false;
        			this.ToPot = false;
        			this.ToPrevAction = false;
        		}
            }
        }   
        
        public bool ToPrevAction
        {
            get { return toPrevAction; }
            set
            {
        		this.toPrevAction = value;
                this.RaisePropertyChanged("ToPrevAction");
        		// Setting ToPrevAction to true outside SetModel turns off the other three flags,
        		// so at most one of the four stays true after user edits.
        		if (!this.settingModel & value)
        		{
        			this.InBB = false;
        			this.ToPot = false;
        			this.InM = false;
        		}
            }
        }        

        #endregion
}
}
