// Stand-in for the PlayFab client SDK: the client calls playFab makes, served by a small title
// server held in memory for the run. Every answer arrives on a later frame (EngineHost.Post).
using System;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        class Account { public string name, email, password; public Dictionary<string, string> data = new Dictionary<string, string>(); }
        class Refused : Exception { public Refused(string why) : base(why) { } }

        static readonly List<Account> accounts = new List<Account>();
        static Account session;

        static PlayFabClientAPI()
        {
            EngineHost.Resetting += () => { accounts.Clear(); session = null; };
        }

        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> resultCallback, ErrorCallback errorCallback)
        {
            Serve(() =>
            {
                string name = request.Username ?? "", email = request.Email ?? "", password = request.Password ?? "";
                if (name.Length < 3 || name.Length > 20) throw new Refused("Username must be between 3 and 20 characters.");
                if (!email.Contains("@")) throw new Refused("Email address is not valid.");
                if (password.Length < 6) throw new Refused("Password must be at least 6 characters.");
                if (Find(a => Same(a.email, email)) != null) throw new Refused("Email address already exists.");
                if (Find(a => Same(a.name, name)) != null) throw new Refused("Username not available.");
                session = new Account { name = name, email = email, password = password };
                accounts.Add(session);
                return new RegisterPlayFabUserResult();
            }, resultCallback, errorCallback);
        }

        public static void LoginWithEmailAddress(LoginWithEmailAddressRequest request, Action<LoginResult> resultCallback, ErrorCallback errorCallback)
        {
            Serve(() =>
            {
                Account account = Find(a => Same(a.email, request.Email ?? ""));
                if (account == null) throw new Refused("User not found.");
                if (account.password != request.Password) throw new Refused("Invalid email address or password.");
                session = account;
                return new LoginResult();
            }, resultCallback, errorCallback);
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, ErrorCallback errorCallback)
        {
            Serve(() =>
            {
                foreach (var pair in request.Data) SignedIn().data[pair.Key] = pair.Value;
                return new UpdateUserDataResult();
            }, resultCallback, errorCallback);
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, ErrorCallback errorCallback)
        {
            Serve(() =>
            {
                var data = new Dictionary<string, UserDataRecord>();
                foreach (var pair in SignedIn().data) data[pair.Key] = new UserDataRecord { Value = pair.Value };
                return new GetUserDataResult { Data = data };
            }, resultCallback, errorCallback);
        }

        public static void GetTime(GetTimeRequest request, Action<GetTimeResult> resultCallback, ErrorCallback errorCallback)
        {
            Serve(() => { SignedIn(); return new GetTimeResult { Time = DateTime.UtcNow }; }, resultCallback, errorCallback);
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

        static Account SignedIn()
        {
            if (session == null) throw new Refused("Must be logged in to call this method.");
            return session;
        }

        static Account Find(Predicate<Account> match) { return accounts.Find(match); }
        static bool Same(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
    }
}
