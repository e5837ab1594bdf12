// Stand-in for Firebase Authentication (Firebase.Auth): every sign-in signs in the one local user; no credentials are kept or checked, no network.
using System;
using System.Threading.Tasks;

namespace Firebase.Auth
{
    public sealed class FirebaseAuth
    {
        static readonly FirebaseAuth instance = new FirebaseAuth();

        public static FirebaseAuth GetAuth(FirebaseApp app)
        {
            return instance;
        }

        public FirebaseUser CurrentUser { get; private set; }

        public event EventHandler StateChanged;
        public event EventHandler IdTokenChanged;

        public Task<FirebaseUser> SignInAnonymouslyAsync()
        {
            return SignInLocalUser();
        }

        public Task<FirebaseUser> SignInWithEmailAndPasswordAsync(string email, string password)
        {
            return SignInLocalUser();
        }

        public Task<FirebaseUser> CreateUserWithEmailAndPasswordAsync(string email, string password)
        {
            return SignInLocalUser();
        }

        public void SignOut()
        {
            if (CurrentUser == null) return;
            CurrentUser = null;
            RaiseChanged();
        }

        Task<FirebaseUser> SignInLocalUser()
        {
            if (CurrentUser == null)
            {
                CurrentUser = new FirebaseUser(this);
                RaiseChanged();
            }
            return Task.FromResult(CurrentUser);
        }

        void RaiseChanged()
        {
            if (StateChanged != null) StateChanged(this, EventArgs.Empty);
            if (IdTokenChanged != null) IdTokenChanged(this, EventArgs.Empty);
        }
    }

    public sealed class FirebaseUser
    {
        readonly FirebaseAuth auth;

        internal FirebaseUser(FirebaseAuth auth)
        {
            this.auth = auth;
            DisplayName = "";
        }

        /// <summary>
        /// Every user gets this one fixed id, whereas Firebase gives each account its own unique
        /// id.
        /// </summary>
        public string UserId { get { return "local-user"; } }

        public string DisplayName { get; private set; }

        public bool IsEmailVerified { get { return false; } }

        public Task<string> TokenAsync(bool forceRefresh)
        {
            // This is a fixed string, not the signed ID token Firebase returns, so no server could
            // verify it.
            return Task.FromResult("local-token-" + UserId);
        }

        public Task DeleteAsync()
        {
            if (auth.CurrentUser == this) auth.SignOut();
            return Task.CompletedTask;
        }

        public Task UpdateUserProfileAsync(UserProfile profile)
        {
            if (profile.DisplayName != null) DisplayName = profile.DisplayName;
            return Task.CompletedTask;
        }
    }

    public sealed class UserProfile
    {
        public string DisplayName { get; set; }
    }
}
