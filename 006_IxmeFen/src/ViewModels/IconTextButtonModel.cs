using System.Windows.Input;
using System.Windows.Media;

namespace IxmeFen.ViewModels
{
    /// <summary>
    /// 图标+文字按钮：文字、常态/悬停/按下三个图标、命令和可用状态（绑定后仍可改）
    /// </summary>
    public class IconTextButtonModel : ViewModelBase
    {
        private string _text;
        public string Text
        {
            get { return _text; }
            set { _text = value; OnPropertyChanged(() => Text); }
        }

        private ImageSource _normalIcon;
        public ImageSource NormalIcon
        {
            get { return _normalIcon; }
            set { _normalIcon = value; OnPropertyChanged(() => NormalIcon); }
        }

        private ImageSource _hoverIcon;
        public ImageSource HoverIcon
        {
            get { return _hoverIcon; }
            set { _hoverIcon = value; OnPropertyChanged(() => HoverIcon); }
        }

        private ImageSource _pressIcon;
        public ImageSource PressIcon
        {
            get { return _pressIcon; }
            set { _pressIcon = value; OnPropertyChanged(() => PressIcon); }
        }

        private ICommand _command;
        public ICommand Command
        {
            get { return _command; }
            set { _command = value; OnPropertyChanged(() => Command); }
        }

        private bool _isEnabled = true;
        public bool IsEnabled
        {
            get { return _isEnabled; }
            set { _isEnabled = value; OnPropertyChanged(() => IsEnabled); }
        }
    }
}
