/*
 * Holds the stake settings of one Nassau match as a SQLite row tied to its match through
 * NassauMatchId, and notifies bound views when values change. Setting FrontValue seeds every other
 * stake from it, and setting BackValue seeds the back press, so a caller that wants distinct
 * values must set FrontValue first and the others afterwards.
 */
using System.ComponentModel;
using SQLite;
using SQLiteNetExtensions.Attributes;
 
namespace branoria
{
   public class NassauSettings:INotifyPropertyChanged
    {
        /// <summary>
        /// SQLite assigns ID on insert.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int ID { get; set; }
        [ForeignKey(typeof(NassauMatch))]
        public int NassauMatchId { get; set; }
        public string SettingsName { get; set; }
        public NassauType NassauType { get; set; }
        public ScoringStyle ScoringStyle { get; set; }
        public HandicapMethods HandicapMethod { get; set; }

        private int _frontValue;
        public int FrontValue
        {
            get { return _frontValue; }
            set 
            {
                // Only a real change cascades: moving FrontValue to 5 makes BackValue,
                // FrontPressValue and BackPressValue 5 and OverAllValue 10, while assigning the
                // current value again leaves the others untouched.
                if (_frontValue != value)
                {
                    _frontValue = value;
                    // BackValue is set before BackPressValue, and its own setter already copies
                    // the same number into BackPressValue.
                    BackValue = _frontValue;
                    OverAllValue = _frontValue * 2;
                    FrontPressValue = _frontValue;
                    BackPressValue = _frontValue;
                }
            }
        }

        private int _backValue;
        public int BackValue
        {
            get { return _backValue; }
            set 
            {
                if (_backValue != value)
                {
                    _backValue = value;
                    // BackValue drives only the back press, so changing it after FrontValue keeps
                    // the front press and overall stakes as FrontValue left them.
                    BackPressValue = _backValue;
                    OnPropertyChanged("BackValue");
                }
            }
        }

        private int _overAllValue;
        public int OverAllValue
        {
            get { return _overAllValue; }
            set 
            { 
                // There is no equality check here or in the press setters, so every assignment
                // raises PropertyChanged, even with an unchanged value.
                _overAllValue = value;
                OnPropertyChanged("OverAllValue");
            }
        }

        public PressOption PressOption { get; set; }

        private int _frontPressValue;
        public int FrontPressValue
        {
            get { return _frontPressValue; }
            set
            {
                _frontPressValue = value;
                OnPropertyChanged("FrontPressValue");
            }
        }

        private int _backPressValue;
        public int BackPressValue
        {
            get { return _backPressValue; }
            set
            {
                _backPressValue = value;
                OnPropertyChanged("BackPressValue");
            }
        }

        public int CloseoutValue { get; set; }

        #region INotifyPropertyChanged implementation
 
        public event PropertyChangedEventHandler PropertyChanged;
 
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The event is raised only when at least one handler is attached.
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
