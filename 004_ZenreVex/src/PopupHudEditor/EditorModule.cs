using System.Collections.Generic;
using Common;
using ZenreVex.Common;
using ZenreVex.FilterEditor;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Registers the editors' dialogs, which the editors reach through Workflow.
    /// </summary>
    public class EditorModule
    {
        public void Initialize()
        {
            Workflow.RegisterInstance<IMassCloneDialogService>(new MassCloneDialogService());
            Workflow.RegisterInstance<IMultiEntityEditorService<Filter>>(new FilterEditorDialogService());
        }
    }

    /// <summary>
    /// Shows the mass-clone dialog; it starts from the choices made the last time.
    /// </summary>
    public class MassCloneDialogService : IMassCloneDialogService
    {
        private MassCloneDialogResult lastResult = new MassCloneDialogResult();

        public MassCloneDialogResult ShowDialog(List<int> filters)
        {
            var viewModel = new MassCloneDialogViewModel(filters, lastResult);
            if (new EditorDialogWindow(new MassCloneDialogView(), viewModel, "Mass clone").ShowDialog() != true)
                return null;
            return lastResult = viewModel.GetModel();
        }
    }

    /// <summary>
    /// Edits a filter in a dialog and saves it on OK.
    /// </summary>
    public class FilterEditorDialogService : IMultiEntityEditorService<Filter>
    {
        public Filter ShowEditorDialog(Filter entity)
        {
            var viewModel = new FilterViewModel(entity);
            if (new EditorDialogWindow(new FilterView(), viewModel, entity.Name).ShowDialog() != true)
                return null;
            viewModel.SaveExecute();
            return viewModel.Model;
        }
    }
}
