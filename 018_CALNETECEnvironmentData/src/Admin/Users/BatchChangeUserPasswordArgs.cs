/*
 * Packages a list of users with their new passwords, plus an OnlyProbe flag, into one serializable
 * argument object. PasswordsToChange has no setter, so callers add holders to the list created
 * with the object. Each UserPasswordHolder fixes its UserData at construction and takes the new
 * password afterwards.
 */
using System;
using System.Collections.Generic;
using CALNETEC.Common.Infos;

namespace CALNETEC.Environment.Data.Admin.Users
{
    [Serializable()]
    public class BatchChangeUserPasswordArgs
    {
        private List<UserPasswordHolder> _passwordsToChange= new List<UserPasswordHolder>();
        private bool _onlyProbe;

        public List<UserPasswordHolder> PasswordsToChange
        {
            get {return _passwordsToChange;}
        }

        public bool OnlyProbe
        {
            get { return _onlyProbe; }
            set { _onlyProbe = value; }
        }        
    }

    [Serializable]
    public class UserPasswordHolder {
        private UserPasswordHolder() {}
        public UserPasswordHolder(UserData yUser) {
            _user=yUser;
        }
        
        private UserData _user;
        public UserData User {
            get {return _user;}
        }

        private string _newPassword;
        public string NewPassword {
            get {return _newPassword;}
            set {_newPassword=value;}
        }
    }


}
