using System;
using System.IO;
using System.Linq;
using Common;
using ProtoBuf.Meta;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Common.UndoRedo.Zenmenia;
using ZenreVex.FilterEditor;
using ZenreVex.PopupHudEditor;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    public class EditorTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly Repository<Filter> filters;

        static EditorTests()
        {
            RegisterActionInFilter();
        }

        private static bool actionInFilterRegistered;

        internal static void RegisterActionInFilter()
        {
            if (actionInFilterRegistered)
                return;
            actionInFilterRegistered = true;
            // ActionInFilter's description methods return WPF inlines, which do not load under
            // Mono, so its stored members are given to protobuf-net here instead of being found by
            // reflection over the whole type.
            var action = RuntimeTypeModel.Default.Add(typeof(ActionInFilter), false);
            action.Add(1, nameof(ActionInFilter.Type));
            action.Add(2, nameof(ActionInFilter.Pars));
            action.Add(3, nameof(ActionInFilter.IsPlayersAction));
            action.AddField(4, nameof(ActionInFilter.PositionsDeprecated)).IsRequired = true;
            action.Add(5, nameof(ActionInFilter.StatRanges));
            action.Add(6, nameof(ActionInFilter.IsStatRangesAppliedToLeftVillains));
            action.Add(7, nameof(ActionInFilter.PlayerId));
            action.Add(8, nameof(ActionInFilter.PositionsUpdated));
        }

        public EditorTests()
        {
            ModelModule.LoadProtoMetadata();
            filters = new Repository<Filter>(dir);
            Workflow.RegisterInstance(filters);
            Workflow.RegisterInstance(new Factory<Filter>((filter, name) => filter.Name = name));
        }

        public void Dispose()
        {
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        /// <summary>
        /// Job 1: an action with a flag and a bet-size range is added and saved through the filter's
        /// view model and read back from the store; undo takes the action away again; a blank
        /// name is ignored and a new one is stored at once.
        /// </summary>
        [Fact]
        public void FilterEditor_SavesActionWithParameters_UndoesIt_IgnoresBlankName()
        {
            var filter = new Filter { Name = "3bet" };
            filters.Save(filter);
            var editor = new FilterViewModel(filter);

            var action = editor.ActionTab.PreflopOptions.AddActionRow().AddAction(new ActionInFilter(ActionTypes.Raise, true));
            action.IsFirstRaiseOnStreet = true;
            action.BetSizeRange.Left = 2;
            action.BetSizeRange.Right = 3;
            Assert.False(editor.ActionTab.IsDefault);
            editor.SaveExecute();

            var stored = new Repository<Filter>(dir).Load().GetById(filter.Id);
            var pars = stored.GetAllActions(Streets.Preflop).Single().Pars;
            Assert.Equal(3, pars.Count);
            Assert.True(pars.ContainsKey(ActionParameters.IsFirstRaiseOnStreet));
            Assert.Equal(2, pars[ActionParameters.AmountInBBLeft]);
            Assert.Equal(3, pars[ActionParameters.AmountInBBRight]);

            editor.UndoExecute();
            Assert.Empty(editor.GetModel().GetAllActions(Streets.Preflop));
            Assert.True(editor.ActionTab.IsDefault);
            editor.RedoExecute();
            Assert.Single(editor.GetModel().GetAllActions(Streets.Preflop));

            editor.Name = " ";
            Assert.Equal("3bet", editor.Name);
            editor.Name = "4bet";
            Assert.Equal("4bet", new Repository<Filter>(dir).Load().GetById(filter.Id).Name);
        }

        /// <summary>
        /// Cancel: a stored filter whose range is changed in the editor and not saved is, opened
        /// again, as it was stored.
        /// </summary>
        [Fact]
        public void FilterEditor_CancelledChangeLeavesStoredFilter()
        {
            var made = new FilterViewModel(new Filter { Name = "push" });
            made.ActionTab.PreflopOptions.AddActionRow().AddAction(new ActionInFilter(ActionTypes.Raise, true)).StacksizeRange.Right = 6;
            made.SaveExecute();

            var cancelled = new FilterViewModel(filters.GetById(made.Model.Id));
            cancelled.ActionTab.PreflopOptions.ActionRows[0].Actions[0].StacksizeRange.Right = 9;

            var reopened = new FilterViewModel(filters.GetById(made.Model.Id));
            Assert.Equal(6, reopened.ActionTab.PreflopOptions.ActionRows[0].Actions[0].StacksizeRange.Right);
        }

        /// <summary>
        /// A row's action switched from the player's call to the villain's raise is stored as
        /// the villain's raise.
        /// </summary>
        [Fact]
        public void FilterEditor_ActionSwitchedToVillainsRaiseIsStoredAsVillains()
        {
            var editor = new FilterViewModel(new Filter { Name = "vs raise" });
            editor.ActionTab.PreflopOptions.AddActionRow().AddAction(new ActionInFilter(ActionTypes.Call, true)).FilterActionType = FilterActionTypes.VillainRaise;
            editor.SaveExecute();

            var stored = new Repository<Filter>(dir).Load().GetById(editor.Model.Id).GetAllActions(Streets.Preflop).Single();
            Assert.Equal(ActionTypes.Raise, stored.Type);
            Assert.False(stored.IsPlayersAction);
        }

        /// <summary>
        /// A filter of a locked pack that is not bought (no licence here) is not editable, and
        /// the editor neither renames nor saves it; an unlocked one is editable.
        /// </summary>
        [Fact]
        public void FilterEditor_BlocksLockedPackFilter()
        {
            var pack = new Filter { Name = "pack", IsLocked = true, PackId = "7" };
            filters.Save(pack);
            var editor = new FilterViewModel(pack);
            Assert.True(editor.IsEditingBlocked);
            editor.Name = "pack (edited)";
            editor.BuildSecondDiagram = true;
            editor.SaveExecute();
            var stored = new Repository<Filter>(dir).Load().GetById(pack.Id);
            Assert.Equal("pack", stored.Name);
            Assert.False(stored.BuildSecondDiagram);
            Assert.False(new FilterViewModel(new Filter { Name = "own" }).IsEditingBlocked);
        }

        /// <summary>
        /// Job 4: a table made by the editor gets its cells, and AddRows adds a row of them.
        /// </summary>
        [Fact]
        public void StatsTable_NewTableGetsCells()
        {
            var table = new StatsTable(2, 1);
            table.AddRows(2);
            Assert.Equal(3, table.RowCount);
            Assert.Equal(6, table.Cells.Count);
            Assert.NotNull(table.GetCell(1, 2).TextContent);
        }

        /// <summary>
        /// Job 2, display conditions: options loaded into the editor come back as they were; a
        /// stack in M stays in M; "before hero" alone is not also "doesn't matter"; rooms picked
        /// down to one are stored as that room, all of them as no condition.
        /// </summary>
        [Fact]
        public void DisplayOptions_RoundTripThroughEditor()
        {
            var options = new DisplayOptions
            {
                HerosInitialStacksizeInMRange = new ZenreVex.Range(10, 20),
                IsOutOfPositionToHeroPreflop = true,
                PokerGame = PokerGames.Omaha,
                ShowOnRiver = false
            };
            var editor = new DisplayOptionsViewModel { Model = options };
            editor.SetModel(options);
            Assert.True(editor.IsActsOnPreflopBeforeHero);
            Assert.False(editor.IsActsOnPreflopDoesntMatter);

            var saved = editor.GetModel(new DisplayOptions());
            Assert.Equal(new ZenreVex.Range(10, 20), saved.HerosInitialStacksizeInMRange);
            Assert.True(saved.HerosInitialStacksizeInBBRange.IsZeroToInf);
            Assert.True(saved.IsOutOfPositionToHeroPreflop);
            Assert.False(saved.IsInPositionToHeroPreflop);
            Assert.Equal(PokerGames.Omaha, saved.PokerGame);
            Assert.False(saved.ShowOnRiver);
            Assert.Null(saved.IncludingRooms);
            Assert.False(saved.IsDefault());

            foreach (var room in editor.RoomsDialog.Rooms.Skip(1))
                room.IsSelected = false;
            saved = editor.GetModel(new DisplayOptions());
            Assert.Equal(editor.RoomsDialog.Rooms[0].Room, Assert.Single(saved.IncludingRooms));
            Assert.Null(saved.ExcludingRooms);

            foreach (var room in editor.RoomsDialog.Rooms)
                room.IsSelected = true;
            saved = editor.GetModel(new DisplayOptions());
            Assert.Null(saved.IncludingRooms);
            Assert.Null(saved.ExcludingRooms);
        }

        /// <summary>
        /// Job 2, styles: a template applied over a cell's own font is stored by the template and
        /// survives a copy through protobuf; undo brings the own font back and redo the template.
        /// </summary>
        [Fact]
        public void Style_TemplateAppliedUndoable()
        {
            var undoRedo = new UndoRedoManager();
            var font = new TemplatableViewModel<FontOptions, FontOptionsViewModel>(new Templatable<FontOptions>(FontOptions.Default), x => new FontOptionsViewModel(x), undoRedo);

            using (new UndoTransaction(undoRedo))
                font.SetValuesUndoable(null, new Template<FontOptions> { Id = 5, Value = new FontOptions { Foreground = "Red", FontSize = 14 } });
            var stored = font.GetModelOrNull().CloneByProto();
            Assert.Equal(5, stored.Template.Id);
            Assert.Equal("Red", stored.Value.Foreground);

            undoRedo.Undo();
            Assert.Null(font.Template);
            Assert.Equal("White", font.Value.Foreground);
            undoRedo.Redo();
            Assert.Equal(14, font.GetModel().Value.FontSize);
            Assert.False(undoRedo.HasRedoOperations);
        }

        /// <summary>
        /// The undo history the editors rest on: pushes inside nested transactions are one step;
        /// undoing a step makes the redo step; a new edit drops what could be redone.
        /// </summary>
        [Fact]
        public void UndoRedo_TransactionIsOneStep()
        {
            var undoRedo = new UndoRedoManager();
            var list = new ListViewModel<ColorRange, ColorRangeViewModel>(new System.Collections.Generic.List<ColorRange>(), undoRedo, null);
            using (new UndoTransaction(undoRedo))
            {
                list.Add(new ColorRange { Color = "Red" });
                using (new UndoTransaction(undoRedo))
                    list.Add(new ColorRange { Color = "Green" });
            }
            list.Add(new ColorRange { Color = "Blue" });

            undoRedo.Undo();
            undoRedo.Undo();
            Assert.Empty(list.Items);
            Assert.False(undoRedo.HasUndoOperations);
            undoRedo.Redo();
            Assert.Equal(new[] { "Red", "Green" }, list.GetModel().Select(x => x.Color));
            list.Add(new ColorRange { Color = "Black" });
            Assert.False(undoRedo.HasRedoOperations);
        }

        /// <summary>
        /// An action stored with a stack in M loads in M and saves the same keys; a range left
        /// at its default stores nothing.
        /// </summary>
        [Fact]
        public void ActionInFilter_KeepsUnitOfStoredStack()
        {
            var model = new ActionInFilter(ActionTypes.Call, false);
            model.Pars[ActionParameters.StacksizeInMLeft] = 5;
            var action = new ActionInFilterViewModel(model);
            Assert.True(action.IsStacksizeInM);
            Assert.False(action.IsDefault);

            action.StacksizeRange.Right = 15;
            var pars = action.GetModel().Pars;
            Assert.Equal(2, pars.Count);
            Assert.Equal(5, pars[ActionParameters.StacksizeInMLeft]);
            Assert.Equal(15, pars[ActionParameters.StacksizeInMRight]);
            Assert.Equal(ActionTypes.Call, action.GetModel().Type);
            Assert.False(action.GetModel().IsPlayersAction);
        }

        /// <summary>
        /// Hand strength tab: cells and a nested card joined by operators are saved with the
        /// filter; removing the first cell and undoing it gives back the same card.
        /// </summary>
        [Fact]
        public void HandStrength_NestedCardSavedAndRemovalUndone()
        {
            var filter = new Filter { Name = "made hands" };
            var editor = new FilterViewModel(filter);
            var tab = editor.HandStrengthTab;
            var root = tab.ExpressionPanelPanel.RootCard;
            root.AddCell(new HandStrengthCardCell { FlopHandValueMask = HandValues.TwoPair }, HandStrengthOperators.And);
            root.AddCell(new HandStrengthCardCell { RequiresBoardHit = true }, HandStrengthOperators.Or);
            root.AddCard(HandStrengthOperators.And).AddCell(new HandStrengthCardCell(), HandStrengthOperators.And);
            Assert.Equal(1, tab.ExpressionPanelPanel.MaxCardsTreeLevel);

            var saved = editor.GetModel().HandStregth.Card;
            root.Remove(root.Cells[0]);
            tab.UndoRedoManager.Undo();

            var restored = editor.GetModel().HandStregth.Card;
            Assert.Equal(new[] { HandStrengthOperators.Or, HandStrengthOperators.And }, restored.Operators.Select(x => x.Operator).ToArray());
            Assert.Equal(HandValues.TwoPair, restored.Cells[0].FlopHandValueMask);
            Assert.True(restored.Cells[1].RequiresBoardHit);
            Assert.Single(restored.Cards);
            Assert.False(tab.IsDefault);
            Assert.Equal(saved.Operators.Count, restored.CloneByProto().Operators.Count);
        }
    }
}
