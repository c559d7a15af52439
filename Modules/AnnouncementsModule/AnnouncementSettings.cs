/*
 * Holds one AnnouncementsControl's display options: whether item dates show, the date format and a
 * period value that defaults to 7. Being serializable lets the control store the whole object as
 * one personalization entry.
 */
using System;

namespace WelriNo.Modules.AnnouncementsModule
{
    [Serializable]
    public class AnnouncementSettings
    {
        /// <summary>
        /// A null format still renders dates, since DateTime.ToString(null) uses the general
        /// pattern.
        /// </summary>
        private string _dateFormatString = null; 
        private int _newPeriod = 7;
        private bool _showMessageDate = true;        

        public bool ShowMessageDate 
        {
            set 
            {
                _showMessageDate = value;
            }
            get
            {
                return _showMessageDate;
            }
        }

        public int NewPeriod
        {
            set
            {
                _newPeriod = value;
            }
            get
            {
                return _newPeriod;
            }
        }

        public string DateFormat 
        {
            set 
            {
                _dateFormatString = value;
            }
            get
            {
                return _dateFormatString;
            }
        }
    }
}
