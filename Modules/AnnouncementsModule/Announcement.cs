/*
 * Holds one announcement's identifier, title, body text and posting date as a serializable object.
 * AnnouncementsControl builds these through ObjectFactory from data rows, and its item template
 * reads Title, Text and Date by name through DataBinder.
 */
using System;
using WelriNo.Schema;

namespace WelriNo.Modules.AnnouncementsModule
{
    [Serializable]
    public class Announcement : BusinessObject
    {
        private string _text;
        private DateTime _date;
        private string _title;
        private int _id;

        /// <summary>
        /// Read-only: only the five-argument constructor writes the value.
        /// </summary>
        public int ID
        {
            get { return _id; }
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
            }
        }
        public DateTime Date
        {
            get
            {
                return _date;
            }
            set
            {
                _date = value;
            }
        }

        public Announcement()
        {
        }      

        /// <summary>
        /// The first four parameters follow the order of the column names in the SqlClient
        /// provider's ConstructorMap.
        /// </summary>
        public Announcement(int id, string title, string text, DateTime date, Guid timestamp)
        {
            _id = id;
            _text = text;
            _title = title;
            _date = date;
        }
    }
}
