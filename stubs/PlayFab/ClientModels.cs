// Stand-in for the PlayFab client SDK: the request and result classes of the calls playFab makes.
using System;
using System.Collections.Generic;

namespace PlayFab
{
    public class PlayFabError
    {
        /// <summary>
        /// The SDK's PlayFabError also carries an error code, HTTP status and details; this stub
        /// keeps only the message.
        /// </summary>
        public string ErrorMessage;
    }
}

namespace PlayFab.ClientModels
{
    public class RegisterPlayFabUserRequest { public string Username, Email, Password; }
    public class RegisterPlayFabUserResult { }
    public class LoginWithEmailAddressRequest { public string Email, Password; }
    public class LoginResult { }
    public class UpdateUserDataRequest { public Dictionary<string, string> Data; }
    public class UpdateUserDataResult { }
    public class GetUserDataRequest { public string PlayFabId; }
    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
    public class UserDataRecord { public string Value; }
    public class GetTimeRequest { }
    public class GetTimeResult { public DateTime Time; }
    public class AddFriendRequest { public string FriendUsername; }
    public class AddFriendResult { }
    public class GetFriendsListRequest { }
    public class GetFriendsListResult { public List<FriendInfo> Friends; }
    public class FriendInfo { public string FriendPlayFabId, Username; }
}
