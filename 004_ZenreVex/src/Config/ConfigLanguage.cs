/*
 * Keeps the user's interface language as a protobuf-serialized singleton, where a null
 * CustomLanguage means the default language is used. The view model loads that value under a guard
 * flag, so only user edits prompt for a restart and save; on save it stores null when the chosen
 * language equals the default.
 */
using Common;
using ZenreVex.Common;
using ProtoBuf;
using System.Collections.Generic;

namespace ZenreVex.Config
{
    [ProtoContract]
    public class ConfigLanguage : global::Common.SingleFileObject<ConfigLanguage>
    {
        /// <summary>
        /// The first access creates an instance, calls Load, and caches the result, which later
        /// accesses reuse.
        /// </summary>
        public static ConfigLanguage I => _instance ?? (_instance = new ConfigLanguage().Load());
        private static ConfigLanguage _instance;

        [ProtoMember(1)]
        public Languages? CustomLanguage;

        public Languages Language => CustomLanguage ?? LanguageHelper.GetDefaultLanguage();
    }

    public class ConfigLanguagesViewModel : ConfigViewModelBase<ConfigLanguage>
    {
        public List<Languages> AvailableLanguages => new List<Languages>
        {
            Languages.English,
            Languages.Русский
        };

        public Languages Language
        {
            get { return _language; }
            set
            {
                if (_language == value) return;

                _language = value;

                RaisePropertyChanged(() => Language);

                // _setModel is true only while SetModel runs, so the initial load skips the prompt
                // and the save.
                if (_setModel) return;

                Workflow.Get<IMessageDialogService>().ShowOkDialog("Restart application to apply language");
                
                GetModel().Save();
            }
        }

        private bool _setModel;
        private Languages _language;

        public ConfigLanguagesViewModel(ConfigLanguage model, bool setModel = true, object parent = null) : base(model, setModel, parent)
        {
        }

        public override void SetModel(ConfigLanguage model)
        {
            _setModel = true;

            Language = (Languages)(model.CustomLanguage ?? LanguageHelper.GetDefaultLanguage());

            _setModel = false;
        }

        public override ConfigLanguage GetModel(ConfigLanguage model)
        {
            // Choosing the default stores null, so Language keeps following GetDefaultLanguage
            // even if that default changes later.
            if (Language != LanguageHelper.GetDefaultLanguage())
            {
                model.CustomLanguage = (Languages)Language;
            }
            else
            {
                model.CustomLanguage = null;
            }

            return model;
        }
    }
}
