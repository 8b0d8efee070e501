/*
 * Shows every room of RoomsHelper.AllRooms as a RoomViewModel, checked when the given list holds
 * it, and watches each item for changes. GetModel returns the checked rooms in AllRooms order, not
 * in the order of the given list. A change marks WasSelectionChanged and notifies the view. The
 * exception is a change that would leave no room checked where that is not allowed: then the room
 * is checked again.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Common.RoomsDialog
{
    /// <summary>
    /// Picks a set of rooms out of all rooms; WasSelectionChanged tells whether the user changed
    /// the set it was given.
    /// </summary>
    public class RoomsDialogViewModel : ViewModelBase<List<Rooms>>
    {
        public RoomsDialogViewModel(List<Rooms> selectedRooms, bool isEmptySelectionAllowed)
        {
            IsEmptySelectionAllowed = isEmptySelectionAllowed;
            Model = selectedRooms;
            SetModel(selectedRooms);
        }

        public bool IsEmptySelectionAllowed { get; }

        public ObservableCollection<RoomViewModel> Rooms { get; } = new ObservableCollection<RoomViewModel>();

        public bool WasSelectionChanged { get; private set; }

        public override void SetModel(List<Rooms> model)
        {
            Rooms.Clear();
            foreach (var room in RoomsHelper.AllRooms)
            {
                // model must not be null; rooms it holds that are not in AllRooms are dropped.
                var item = new RoomViewModel(room, model.Contains(room));
                item.PropertyChanged += (s, e) => OnRoomSelectionChanged(item);
                Rooms.Add(item);
            }
            // Building the items sets their field directly and raises nothing, so a rebuild starts
            // out unchanged even after earlier edits.
            WasSelectionChanged = false;
        }

        public override List<Rooms> GetModel(List<Rooms> model)
        {
            return Rooms.Where(x => x.IsSelected).Select(x => x.Room).ToList();
        }

        private void OnRoomSelectionChanged(RoomViewModel item)
        {
            // The last selected room stays selected when an empty selection is not allowed.
            if (!IsEmptySelectionAllowed && !Rooms.Any(x => x.IsSelected))
            {
                // Setting it raises PropertyChanged again and re-enters this method, this time
                // with a room selected.
                item.IsSelected = true;
                return;
            }
            WasSelectionChanged = true;
            RaisePropertyChanged(nameof(WasSelectionChanged));
        }
    }

    public class RoomViewModel : ObservableObject
    {
        private bool isSelected;

        public RoomViewModel(Rooms room, bool isSelected)
        {
            Room = room;
            this.isSelected = isSelected;
        }

        public Rooms Room { get; }

        public bool IsSelected
        {
            get => isSelected;
            set { isSelected = value; RaisePropertyChanged(nameof(IsSelected)); }
        }
    }
}
