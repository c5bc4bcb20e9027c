// Stand-in for the PlayFab client SDK: the client calls playFab makes, served by a small title server
// whose accounts live in one JSON file in PLAYFAB_TITLE_DIR (else a folder under the user's home), so
// they last between launches. Every answer arrives on a later frame (EngineHost.Post).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        class Account
        {
            public string id, name, email, password;
            public Dictionary<string, string> data = new Dictionary<string, string>();
            public List<string> friends = new List<string>();
        }
        class Refused : Exception { public Refused(string why) : base(why) { } }

        /// <summary>
        /// The session is a static id cleared by EngineHost.Resetting; the real SDK keeps the
        /// session ticket from the login result.
        /// </summary>
        static string session; // the signed-in account's PlayFab id; EngineHost.Reset ends the session

        static PlayFabClientAPI()
        {
            EngineHost.Resetting += () => session = null;
        }

        /// <summary>
        /// Accounts live in a local JSON file, whereas the real client sends each call over HTTPS
        /// to PlayFab's servers for the configured title.
        /// </summary>
        static string TitleFile
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("PLAYFAB_TITLE_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".pachinko-title");
                Directory.CreateDirectory(dir);
                return Path.Combine(dir, "title.json");
            }
        }

        static List<Account> Load()
        {
            string file = TitleFile;
            return File.Exists(file) ? JsonConvert.DeserializeObject<List<Account>>(File.ReadAllText(file)) : new List<Account>();
        }

        static void Store(List<Account> accounts)
        {
            File.WriteAllText(TitleFile, JsonConvert.SerializeObject(accounts, Formatting.Indented));
        }

        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, ErrorCallback errorCallback)
        {
            Serve(() =>
            {
                string name = request.Username ?? "", email = request.Email ?? "", password = request.Password ?? "";
                if (name.Length < 3 || name.Length > 20) throw new Refused("Username must be between 3 and 20 characters.");
                if (!email.Contains("@")) throw new Refused("Email address is not valid.");
                if (password.Length < 6) throw new Refused("Password must be at least 6 characters.");
                var accounts = Load();
                if (accounts.Exists(a => Same(a.email, email))) throw new Refused("Email address already exists.");
                if (accounts.Exists(a => Same(a.name, name))) throw new Refused("Username not available.");
                var account = new Account { id = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant(), name = name, email = email, password = password };
                accounts.Add(account);
                Store(accounts);
                session = account.id;
                return new RegisterPlayFabUserResult();
            }, resultCallback, errorCallback);
        }

        public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, Action<LoginResult> resultCallback, ErrorCallback errorCallback)
        {
            Serve(() =>
            {
                Account account = Load().Find(a => Same(a.email, request.Email ?? ""));
                if (account == null) throw new Refused("User not found.");
                if (account.password != request.Password) throw new Refused("Invalid email address or password.");
                session = account.id;
                return new LoginResult();
            }, resultCallback, errorCallback);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, ErrorCallback errorCallback)
        {
            Serve(() =>
            {
                var accounts = Load();
                Account account = SignedIn(accounts);
                foreach (var pair in request.Data) account.data[pair.Key] = pair.Value;
                Store(accounts);
                return new UpdateUserDataResult();
            }, resultCallback, errorCallback);
        }

        // The signed-in player's data, or another player's by PlayFab id.
        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, ErrorCallback errorCallback)
        {
            Serve(() =>
            {
                var accounts = Load();
                Account account = SignedIn(accounts);
                // Here any account's data comes back, whatever its permission. The real service
                // gives a client only another player's public data, and UpdateUserData stores keys
                // as private unless told otherwise.
                if (request.PlayFabId != null) account = accounts.Find(a => a.id == request.PlayFabId);
                if (account == null) throw new Refused("User not found.");
                var data = new Dictionary<string, UserDataRecord>();
                foreach (var pair in account.data) data[pair.Key] = new UserDataRecord { Value = pair.Value };
                return new GetUserDataResult { Data = data };
            }, resultCallback, errorCallback);
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, ErrorCallback errorCallback)
        {
            Serve(() => { SignedIn(Load()); return new GetTimeResult { Time = DateTime.UtcNow }; }, resultCallback, errorCallback);
        }

        public static void AddFriend(AddFriendRequest request, Action<AddFriendResult> resultCallback, ErrorCallback errorCallback)
        {
            Serve(() =>
            {
                var accounts = Load();
                Account account = SignedIn(accounts);
                Account friend = accounts.Find(a => Same(a.name, request.FriendUsername ?? ""));
                if (friend == null) throw new Refused("User not found.");
                if (friend == account) throw new Refused("You can't add yourself as a friend.");
                if (account.friends.Contains(friend.id)) throw new Refused("User is already a friend.");
                account.friends.Add(friend.id);
                Store(accounts);
                return new AddFriendResult();
            }, resultCallback, errorCallback);
        }

        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> resultCallback, ErrorCallback errorCallback)
        {
            Serve(() =>
            {
                var accounts = Load();
                var friends = new List<FriendInfo>();
                foreach (string id in SignedIn(accounts).friends)
                    friends.Add(new FriendInfo { FriendPlayFabId = id, Username = accounts.Find(a => a.id == id).name });
                return new GetFriendsListResult { Friends = friends };
            }, resultCallback, errorCallback);
        }

        // The server handles the request now; its answer is delivered at the start of the next frame.
        static void Serve<T>(Func<T> handle, Action<T> resultCallback, ErrorCallback errorCallback)
        {
            T result = default(T);
            string why = null;
            try { result = handle(); } catch (Refused e) { why = e.Message; }
            EngineHost.Post(() =>
            {
                if (why != null) { if (errorCallback != null) errorCallback(new PlayFabError { ErrorMessage = why }); }
                else if (resultCallback != null) resultCallback(result);
            });
        }

        static Account SignedIn(List<Account> accounts)
        {
            Account account = session == null ? null : accounts.Find(a => a.id == session);
            if (account == null) throw new Refused("Must be logged in to call this method.");
            return account;
        }

        static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
    }
}
