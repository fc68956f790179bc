/*
 * Shared main-screen view-model state: the grid layout name, settings page, current device and
 * page, the tab index mapped to a page name, a record date split into calendar strings, the
 * selected camera and the list selection mode. Each setter stores its value and then raises
 * OnPropertyChanged. Setting ChooseSquared has side effects in a fixed order: it resets the static
 * Idlist, calls SquaredAction.NotifyLeftListToInit(true), fires EventId.NotifySquaredInt through
 * EventMgr, adjusts ListSelectionMode and only then notifies ChooseSquared. The static Idlist and
 * Guidlist are shared by every instance.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using DrareTra;
using DrareTra.Actions;
using DrareTra.Event;
using IxmeFen.Event;

namespace IxmeFen.ViewModels
{
    public class CommonBase : ViewModelBase
    {
        /// <summary>
        /// SquaredControl is a plain public field, so assigning it raises no notification.
        /// </summary>
        public UserControl SquaredControl;

        private string _chooseSquared = "Squared4";
        public string ChooseSquared
        {
            get { return _chooseSquared; }
            set {
                _chooseSquared = value;
                // The static field gets a new list, so every CommonBase instance sees it, while
                // code holding a reference to the old list keeps the old contents.
                Idlist = new List<int> { 0, 1, 2, 3};
                SquaredAction.NotifyLeftListToInit(true);
                EventMgr.TriggerEvent(EventId.NotifySquaredInt, null);

                // Only "Squared1" ("Single") and "Squared4" ("Multiple") change the mode; any
                // other layout name leaves ListSelectionMode as it was.
                if (_chooseSquared == "Squared1") {
                    ListSelectionMode = "Single";
                }
                else if (_chooseSquared == "Squared4"){
                    ListSelectionMode = "Multiple";
                }

                this.OnPropertyChanged(() => this.ChooseSquared);
            }
        }

        /// <summary>
        /// The initial page is just a name string; views that bind to it decide which control it
        /// selects.
        /// </summary>
        private string _chooseSettingPage = "SettingsMenuNotDataCtl";
        public string ChooseSettingPage
        {
            get { return _chooseSettingPage; }
            set
            {
                _chooseSettingPage = value;
                this.OnPropertyChanged(() => this.ChooseSettingPage);
            }
        }

        private string _currentDevice;
        public string CurrentDevice
        {
            get { return _currentDevice; }
            set { _currentDevice = value; this.OnPropertyChanged(() => this.CurrentDevice); }
        }

        private string _currentPage;
        public string CurrentPage
        {
            get { return _currentPage; }
            set { _currentPage = value; this.OnPropertyChanged(() => this.CurrentPage); }
        }

        private string _onLineNums;
        public string OnLineNums
        {
            get { return _onLineNums; }
            set { _onLineNums = value; this.OnPropertyChanged(() => this.OnLineNums); }
        }

        private int _selectedTab = 0;
        public int SelectedTab
        {
            get { return _selectedTab; }
            set {
                _selectedTab = value;
                // Tab 0 maps to "PreViewCtl", 1 to "PlayBackCtl" and 2 to "SettingCtl"; any other
                // index keeps the previous CurrentPage. CurrentPage notifies before SelectedTab
                // does.
                switch (value)
                {
                    case 0: CurrentPage = "PreViewCtl";break;
                    case 1: CurrentPage = "PlayBackCtl"; break;
                    case 2: CurrentPage = "SettingCtl"; break;
                }
                this.OnPropertyChanged(() => this.SelectedTab); 
            }
        }

        /// <summary>
        /// 录像日期
        /// </summary>
        private System.DateTime _recordDate = System.DateTime.MinValue;
        public System.DateTime RecordDate
        {
            get { return _recordDate; }
            set { _recordDate = value; 
                // The format strings zero-pad, so 5 March 2021 gives "2021", "03" and "05", using
                // the current culture's calendar.
                CalendarYear = value.ToString("yyyy");
                CalendarMonth = value.ToString("MM");
                CalendarDay = value.ToString("dd");
                this.OnPropertyChanged(() => this.RecordDate);
                
            }
        }

        /// <summary>
        /// These defaults are independent of _recordDate, which starts at DateTime.MinValue; the
        /// three strings follow the date only after RecordDate is assigned.
        /// </summary>
        private string _calendarYear = "2020";
        public string CalendarYear
        {
            get { return _calendarYear; }
            set { _calendarYear = value; this.OnPropertyChanged(() => this.CalendarYear); }
        }
        private string _calendarMonth = "12";
        public string CalendarMonth
        {
            get { return _calendarMonth; }
            set { _calendarMonth = value; this.OnPropertyChanged(() => this.CalendarMonth); }
        }
        private string _calendarDay = "30";
        public string CalendarDay
        {
            get { return _calendarDay; }
            set { _calendarDay = value; this.OnPropertyChanged(() => this.CalendarDay); }
        }

        private CameraItemVM _currentSelectedItem;
        public CameraItemVM CurrentSelectedItem
        {
            get { return _currentSelectedItem; }
            set {
                _currentSelectedItem = value;
                this.OnPropertyChanged(() => this.CurrentSelectedItem);
            }
        }
        /// <summary>
        /// Idlist is static and shared by all instances, and ChooseSquared replaces it with {0, 1,
        /// 2, 3}.
        /// </summary>
        public static List<int> Idlist = new List<int> { 0, 1, 2, 3 };

        /// <summary>
        /// Guidlist is a static list shared by all instances; nothing in this class reads or writes
        /// it.
        /// </summary>
        public static List<string> Guidlist = new List<string>();

        private string _listSelectionMode = "Single";
        public string ListSelectionMode
        {
            get { return _listSelectionMode; }
            set
            {
                _listSelectionMode = value;
                this.OnPropertyChanged(() => this.ListSelectionMode);
            }
        }
    }
}
