/*
 * Plain mutable holder of three values, an integer Type, a string Data and an integer UserID,
 * exposed through get/set properties with no checks or logic.
 */
using System;

namespace TaldeLix.Infrastructure.Model
{
    public class DuplexCallBackData
    {
        private int type = 0;
        private string _data;
        private int _userID;
        public int Type
        {
            get { return type; }
            set { type = value; }
        }
        public string Data
        {
            get { return _data; }
            set { _data = value; }
        }
        public int UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }
    }
}
