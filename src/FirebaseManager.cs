/*
 * Wraps Firebase for the game. Start subscribes to the "all" messaging topic, takes the database
 * root, hooks its ChildAdded event and runs the dependency check. When that check succeeds,
 * InitializeFirebase sets Auth, the auth listeners and Functions. Sign-in, sign-up, anonymous
 * login, profile and account calls go through Auth, while reads go through DatabaseRef and hand a
 * snapshot, a task or null to the caller's callback. Anonymous login chains OnCreateUser,
 * CreateFirebaseUserData, OnSignin and GetUserDatas. Most callbacks run inside task continuations;
 * only GetServerTime passes its result through UnityMainThreadDispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Functions;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using MEC;
using BayatGames.Serialization.Formatters.Json;
using Firebase.Messaging;
using Firebase.RemoteConfig;

public sealed class FirebaseManager : SingletonGeneric<FirebaseManager>
{
    bool SignedInFirebase
    {
        // True when Auth has a current user that differs from the cached User, the same test
        // AuthStateChanged uses to spot a new sign-in.
        get { return User != Auth.CurrentUser && Auth.CurrentUser != null; }
    }

    [Header("Indicator")]
    public GameObject indicator;

    FirebaseAuth auth;

    public FirebaseUser User
    {
        get { return user; }
        set { user = value; }
    }

    public FirebaseAuth Auth
    {
        get { return auth; }
        set { auth = value; }
    }

    public DatabaseReference DatabaseRef
    {
        get { return databaseReference; }
        set { databaseReference = value; }
    }

    FirebaseUser user;

    /// <summary>
    /// Stays UnavailableOther until the dependency check started in Start returns its result.
    /// </summary>
    private DependencyStatus dependencyStatus = DependencyStatus.UnavailableOther;

    private DatabaseReference databaseReference;

    FirebaseFunctions functions;

    FirebaseUserData currentUser;

    int randomScore;

    bool fetchingToken;

    void Awake()
    {
        // Set in Awake so other objects can reach the singleton before any Start method runs.
        Instance = this;
    }

    void Start()
    {
        FirebaseMessaging.SubscribeAsync("all");

        DatabaseRef = FirebaseDatabase.DefaultInstance.RootReference;

        // The check runs asynchronously, and InitializeFirebase runs only when it reports
        // Available. Until then, or if it fails, Auth stays null, and every method that reads Auth
        // or auth needs it set.
        FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task =>
        {
            dependencyStatus = task.Result;

            if (dependencyStatus == DependencyStatus.Available)
            {
                InitializeFirebase();
            }
        });

        // Firebase raises ChildAdded once for each existing child of the root and then once for
        // each new child; each event reaches DatabaseRef_ChildAdded.
        DatabaseRef.ChildAdded += DatabaseRef_ChildAdded;
    }

    public System.Action<FacebookLoginState> FaceBookLoginCallback;

    private void DatabaseRef_ChildMoved(object sender, ChildChangedEventArgs e)
    {
        Debug.Log("DatabaseRef_ChildMoved");
    }

    private void DatabaseRef_ChildRemoved(object sender, ChildChangedEventArgs e)
    {
        Debug.Log("DatabaseRef_ChildRemoved");
    }

    private void DatabaseRef_ChildChanged(object sender, ChildChangedEventArgs e)
    {
        Debug.Log("DatabaseRef_ChildChanged");
    }

    private void DatabaseRef_ChildAdded(object sender, ChildChangedEventArgs e)
    {
        if (e.DatabaseError != null)
        {
            return;
        }

        // Refreshes messages only while a game is running, no menu or indicator is open
        // (EnableIndicator writes IsOnMenu) and GlobalManager's network check passes. An event
        // that carries a database error is dropped before these checks.
        if (GameManager.Instance != null && GameManager.Instance.IsGameStart && !GameManager.Instance.IsOnMenu && GlobalManager.Instance.NetworkCheck())
        {
            GameManager.Instance.MessageInitRefresh();
        }
    }

    void InitializeFirebase()
    {
        // Auth for the default app; the two handlers added here are removed again in OnDestroy.
        Auth = FirebaseAuth.GetAuth(FirebaseApp.DefaultInstance);
        Auth.StateChanged += AuthStateChanged;
        Auth.IdTokenChanged += AuthTokenChanged;

        functions = FirebaseFunctions.DefaultInstance;

        // The messaging handlers only log the received token and the sender of each message.
        FirebaseMessaging.TokenReceived += (s, t) =>
        {
            Debug.Log("TokenReceived : " + t.Token);
        };

        FirebaseMessaging.MessageReceived += (s, t) =>
        {
            Debug.Log("MessageReceived : " + t.Message.From);
        };
    }

    /// <summary>
    /// Removes the auth handlers added in InitializeFirebase and the database handler added in
    /// Start, then runs the base singleton cleanup. Auth is cleared, so later reads of Auth see
    /// null.
    /// </summary>
    protected override void OnDestroy()
    {
        if (Auth != null)
        {
            Auth.StateChanged -= AuthStateChanged;
            Auth.IdTokenChanged -= AuthTokenChanged;
            Auth = null;
        }
        if (DatabaseRef != null)
        {
            DatabaseRef.ChildAdded -= DatabaseRef_ChildAdded;
        }

        base.OnDestroy();
    }

    void AuthTokenChanged(object sender, System.EventArgs eventArgs)
    {
        FirebaseAuth senderAuth = sender as FirebaseAuth;
        // Reacts only to the stored auth object while a user is signed in. TokenAsync(false) does
        // not force a refresh, and only the token's first eight characters are logged.
        if (senderAuth == auth && senderAuth.CurrentUser != null && !fetchingToken)
        {
            senderAuth.CurrentUser.TokenAsync(false).ContinueWith(
                task => Debug.Log(String.Format("Token[0:8] = {0}", task.Result.Substring(0, 8))));
        }
    }

    // Track state changes of the auth object.
    void AuthStateChanged(object sender, System.EventArgs eventArgs)
    {
        // Runs only when the cached User differs from Auth.CurrentUser. Example: with cached null
        // and current user A, signedIn is true, so User becomes A and the sign-in is logged. With
        // cached A and current null, signedIn is false, so A's sign-out is logged and User is
        // cleared.
        if (Auth.CurrentUser != User)
        {
            bool signedIn = User != Auth.CurrentUser && Auth.CurrentUser != null;
            if (!signedIn && User != null)
            {
                Debug.LogFormat("Signed out {0}", User.UserId);
            }
            User = Auth.CurrentUser;
            if (signedIn)
            {
                Log(String.Format("Signed in {0}", User.UserId));
            }
        }
    }

    /// <summary>
    /// Shows or hides the indicator and copies the same state into GameManager.IsOnMenu, which
    /// DatabaseRef_ChildAdded checks before it refreshes. Nothing happens when no indicator is
    /// assigned.
    /// </summary>
    public void EnableIndicator(bool isState)
    {
        if (indicator != null)
        {
            if (GameManager.Instance != null)
            {
                SingletonGeneric<GameManager>.Instance.IsOnMenu = isState;
            }
            indicator.SetActive(isState);
        }
    }

    public void DeleteUser()
    {
        // Does nothing when no one is signed in. The result of the delete is only logged and is
        // never reported to a caller.
        FirebaseUser user = auth.CurrentUser;
        if (user != null)
        {
            user.DeleteAsync().ContinueWith(task =>
                {
                    if (task.IsCanceled)
                    {
                        Debug.LogError("DeleteAsync was canceled.");
                        return;
                    }
                    if (task.IsFaulted)
                    {
                        Debug.LogError("DeleteAsync encountered an error: " + task.Exception);
                        return;
                    }

                    Debug.Log("User deleted successfully.");
                });
        }
    }

    public void SignOut()
    {
        Auth.SignOut();
    }

    public void GetServerTime(Action<DateTime> callback = null)
    {
        if (functions == null)
        {
            functions = FirebaseFunctions.DefaultInstance;
        }

        // Calls the getTime cloud function with an empty argument map. Its formattedDateAndTime
        // field is parsed with Convert.ToDateTime, which follows the current culture's date
        // format.
        var getServerTime = functions.GetHttpsCallable("getTime");

        Dictionary<string, object> data = new Dictionary<string, object>();

        getServerTime.CallAsync(data).ContinueWith(callTask =>
        {
            // On a faulted call the callback is never invoked, so a caller gets no answer at all
            // on failure.
            if (callTask.IsFaulted)
            {
                return;
            }

            var result = callTask.Result.Data as IDictionary;

            DateTime convertTime = Convert.ToDateTime(result["formattedDateAndTime"].ToString());

            // The continuation may run off Unity's main thread, so the callback is queued on the
            // dispatcher and runs on the main thread.
            UnityMainThreadDispatcher.Instance.Enqueue(() =>
            {
                if (callback != null)
                {
                    callback.Invoke(convertTime);
                }
            });
        });
    }
    
    public void UpdateUserProfile(string newDisplayName = null)
    {
        FirebaseUser user = auth.CurrentUser;
        if (user != null)
        {
            // Only the display name is set; with the default argument, null is passed as
            // DisplayName. The outcome is only logged.
            UserProfile profile = new UserProfile
            {
                DisplayName = newDisplayName
            };
            user.UpdateUserProfileAsync(profile).ContinueWith(task =>
            {
                if (task.IsCanceled)
                {
                    Debug.LogError("UpdateUserProfileAsync was canceled.");
                    return;
                }
                if (task.IsFaulted)
                {
                    Debug.LogError("UpdateUserProfileAsync encountered an error: " + task.Exception);
                    return;
                }

                Debug.Log("User profile updated successfully.");
            });
        }
    }

    public string GetVersion()
    {
        // Returns the value that is active in Remote Config, which changes only after
        // FetchComplete activates a successful fetch.
        return FirebaseRemoteConfig.GetValue("config_server_version").StringValue;
    }

    public Task FetchDataAsync()
    {
        // A zero cache expiration asks for fresh values instead of cached ones. FetchComplete then
        // runs as the continuation, whatever the outcome of the fetch.
        return FirebaseRemoteConfig.FetchAsync(TimeSpan.Zero).ContinueWith(FetchComplete);
    }

    private void FetchComplete(Task fetchTask)
    {
        var info = FirebaseRemoteConfig.Info;
        // Only a successful fetch is activated; any other status leaves the values active before
        // the fetch in place.
        switch (info.LastFetchStatus)
        {
            case LastFetchStatus.Success:
                {
                    FirebaseRemoteConfig.ActivateFetched();
                }
                break;
        }
    }

    public void EmailSignIn(string email, string pass, Action<bool> loginEvent = null)
    {
        // An empty email or password fails at once, on the caller's thread, without contacting
        // Firebase.
        if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(pass))
        {
            if (loginEvent != null)
            {
                loginEvent.Invoke(false);
            }
            return;
        }

        auth.SignInWithEmailAndPasswordAsync(email, pass).ContinueWith(task =>
        {
            // The callback gets true only for a completed sign-in that was neither canceled nor
            // faulted. Every other outcome gets false.
            if (task.IsCompleted && !task.IsCanceled && !task.IsFaulted)
            {
                FirebaseUser newUser = task.Result;

                Debug.LogFormat("사용자가 성공적으로 로그인했습니다 : {0} ({1})", newUser.DisplayName, newUser.UserId);

                if (loginEvent != null)
                {
                    loginEvent.Invoke(true);
                }
            }
            else
            {
                if (loginEvent != null)
                {
                    loginEvent.Invoke(false);
                }
                return;
            }
        });
    }
    public void EmailSignUp(string email, string pass, Action<bool> result = null)
    {
        // Same empty-input rule and the same true/false callback as EmailSignIn, applied to
        // creating the account.
        if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(pass))
        {
            if (result != null)
            {
                result.Invoke(false);
            }
            return;
        }

        auth.CreateUserWithEmailAndPasswordAsync(email, pass).ContinueWith(task =>
        {
            if (!task.IsCanceled && !task.IsFaulted)
            {
                FirebaseUser newUser = task.Result;

                Debug.LogFormat("Firebase 사용자가 성공적으로 생성되었습니다 : {0} ({1})", newUser.DisplayName, newUser.UserId);

                if (result != null)
                {
                    result(true);
                }
            }
            else
            {
                if (result != null)
                {
                    result(false);
                }
            }
        });
    }

    public void GetGameData(string path, string name, Action<DataSnapshot> value = null)
    {
        // Reads path/name once. The callback gets null when no one is signed in, when the read
        // faults or when the node does not exist; otherwise it gets the snapshot.
        if (Auth.CurrentUser == null)
        {
            if (value != null)
            {
                value(null);
            }
            return;
        }
        DatabaseRef.Child(path).Child(name).GetValueAsync().ContinueWith(task =>
        {
            if ((task.IsFaulted || !task.Result.Exists))
            {
                if (value != null)
                {
                    value(null);
                }
            }
            else if (task.IsCompleted)
            {
                DataSnapshot snapshot = task.Result;

                if (value != null)
                {
                    value(snapshot);
                }
            }
        });
    }

    public IEnumerator<float> GetGameData(bool isUser, string path, Action<DataSnapshot> value = null)
    {
        // Coroutine overload run through MEC's Timing. It needs a signed-in user only when isUser
        // is true, reads path directly and gives up after about three seconds.
        if (isUser && Auth.CurrentUser == null)
        {
            if (value != null)
            {
                value(null);
            }
            yield break;
        }

        // Each read keeps its own source, so a second read at the same time cancels only itself.
        CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
        CancellationToken cancelToken = cancelTokenSource.Token;
        // Taken once by the read's answer or by the timeout, whichever comes first.
        int answered = 0;

        // Because the token is passed to ContinueWith, a cancel issued before the read finishes
        // stops the continuation from running at all. The answered flag covers a read that
        // finishes at the same moment as the timeout.
        Task checkDB = DatabaseRef.Child(path).GetValueAsync().ContinueWith(task =>
        {
            if (cancelTokenSource.Token.IsCancellationRequested || Interlocked.Exchange(ref answered, 1) == 1)
            {
                return;
            }

            if ( task.IsFaulted || !task.Result.Exists || task.IsCanceled || task.Result == null )
            {
                if (value != null)
                {
                    value(null);
                }
            }
            else if (task.IsCompleted)
            {
                DataSnapshot snapshot = task.Result;

                if (value != null)
                {
                    value(snapshot);
                }
            }
            else
            {
                if (value != null)
                {
                    value(null);
                }
            }
        }, cancelToken);

        yield return Timing.WaitForOneFrame;

        var current = DateTime.Now;

        // Example: if the read answers after 1.2 s, checkDB completes and the loop ends with no
        // second callback. If the read has not answered by 3.1 s, the caller gets null once and a
        // later answer is ignored.
        while ( true )
        {
            // A completed continuation means the callback has already been called, so the
            // coroutine only has to stop.
            if ( checkDB.IsCompleted )
            {
                yield break;
            }

            // Wall-clock time from the first frame after the read starts. Past 3 s the
            // continuation is cancelled and the caller gets null, unless the read answered first.
            if ((DateTime.Now - current).TotalSeconds > 3)
            {
                cancelTokenSource.Cancel();

                if (value != null && Interlocked.Exchange(ref answered, 1) == 0)
                {
                    value(null);
                }
                yield break;
            }

            yield return Timing.WaitForOneFrame;
        }
    }

    public void GetGameData(string path, int uid, int id, Action<Task> value = null)
    {
        if (Auth.CurrentUser == null)
        {
            return;
        }

        // Reads path/uid/id; for example, path "x", uid 3 and id 7 give x/3/7. The callback gets
        // the finished task, so the caller reads task.Result. It is called only when the read
        // succeeds and the node exists; a signed-out user, a fault or a missing node gets no
        // callback.
        DatabaseRef.Child(path).Child(uid + "/" + id).GetValueAsync().ContinueWith(task =>
        {
            if (!task.IsFaulted && task.Result.Exists)
            {
                if (task.IsCompleted)
                {
                    if (value != null)
                    {
                        value(task);
                    }
                }
            }

        });
    }

    public void GetUserData(string path, Action<Task> value = null)
    {
        // Same callback rule as the previous overload, applied to the node path/{signed-in user's
        // id}.
        FirebaseUser newUser = Auth.CurrentUser;
        if (newUser == null)
        {
            return;
        }

        DatabaseRef.Child(path).Child(newUser.GetUserId()).GetValueAsync().ContinueWith(task =>
        {
            if (!task.IsFaulted && task.Result.Exists)
            {
                if (task.IsCompleted)
                {
                    if (value != null)
                    {
                        value(task);
                    }
                }
            }
        });
    }

    public void anonymousLogin(Action<bool> callback = null)
    {
        // With no current user, signs in anonymously and hands the new user to OnCreateUser. With
        // a user already signed in, goes straight to OnSignin and reports true.
        if (Auth.CurrentUser == null)
        {
            Auth.SignInAnonymouslyAsync().ContinueWith(task =>
            {
                if (task.IsCanceled)
                {
                    if (callback != null)
                    {
                        callback(false);
                    }
                    Debug.LogError("SignInAnonymouslyAsync was canceled.");
                    return;
                }
                if (task.IsFaulted)
                {
                    if (callback != null)
                    {
                        callback(false);
                    }
                    Debug.LogError("SignInAnonymouslyAsync encountered an error: " + task.Exception);
                    return;
                }
                if (task.IsCompleted)
                {
                    FirebaseUser newUser = task.Result;

                    OnCreateUser(newUser, LoginType.Guest);
                }

                // callback(true) follows OnCreateUser at once, so it fires before that method's
                // database check and record creation have finished.
                if (callback != null)
                {
                    callback(true);
                }
            });
        }
        else
        {
            OnSignin();

            if (callback != null)
            {
                callback(true);
            }
        }
    }

    void OnCreateUser(FirebaseUser newUser, LoginType type)
    {
        FirebaseUser currentUser = Auth.CurrentUser;

        // A mismatch between the current user id and the new user id is only logged; the flow
        // carries on with the new user.
        if (currentUser.GetUserId() != newUser.GetUserId())
        {
            Debug.LogError(currentUser.GetUserId() + "/" + newUser.GetUserId());
        }

        // A missing record, or a failed read, leads to creating userDatas/{id} and then calling
        // OnSignin. An existing record is logged as an error, and OnSignin is not called on that
        // path.
        DatabaseRef.Child("userDatas").Child(newUser.GetUserId()).GetValueAsync().ContinueWith(task =>
        {
            Debug.Log("DatabaseRef OnCreateUser");

            if (task.IsFaulted || !task.Result.Exists)
            {
                Debug.Log("Faulted");
                CreateFirebaseUserData(newUser, OnSignin, type);
            }
            else if (task.IsCompleted)
            {
                Debug.Log("Completed");
                Debug.LogError("Error! UserData");
            }
        });
    }

    void CreateFirebaseUserData(FirebaseUser newUser, UnityAction onResult, LoginType type)
    {
        Debug.Log("Database Create User Data");
        // Builds the record from the user id, the randomScore field and the login type. The record
        // is serialized with JsonFormatter and written as raw JSON at userDatas/{id}, replacing
        // whatever is stored there.
        FirebaseUserData userData = new FirebaseUserData();

        Debug.Log(newUser + " User");

        userData.userId = newUser.GetUserId();
        userData.score = randomScore;
        userData.type = type;

        string json = JsonFormatter.SerializeObject(userData);

        DatabaseRef.Child("userDatas").Child(newUser.GetUserId()).SetRawJsonValueAsync(json).ContinueWith(task =>
        {
            if (task.IsFaulted)
            {
                Debug.Log("Database Faulted");
            }
            else if (task.IsCompleted)
            {
                Debug.Log("Database Completed");
                // onResult runs only after a successful write; a faulted write is only logged.
                if (onResult != null)
                {
                    onResult.Invoke();
                }
            }
            else
            {
                Debug.Log("Database Fail" + task);
            }
        });
    }

    void OnSignin()
    {
        // Needs a signed-in user, because it reads Auth.CurrentUser's fields before loading the
        // user records.
        FirebaseUser newUser = Auth.CurrentUser;

        Debug.Log(newUser.DisplayName + ":" + newUser.GetUserId());

        GetUserDatas();
    }

    void GetUserDatas()
    {
        Debug.Log("GetUserDatas");

        // Loads every child of userDatas, not only the current user's. Each child is parsed with
        // JsonUtility into FirebaseUserData only so it can be logged.
        DatabaseRef.Child("userDatas").GetValueAsync().ContinueWith(task =>
        {
            Debug.Log("OnGetUserDatas");
            if (task.IsFaulted)
            {
                Debug.Log("Faulted");
            }
            else if (task.IsCompleted)
            {
                DataSnapshot userDatas = task.Result;

                Debug.Log(userDatas.ToString());

                foreach (DataSnapshot userdata in userDatas.Children)
                {
                    FirebaseUserData data = JsonUtility.FromJson<FirebaseUserData>(userdata.GetRawJsonValue());

                    Debug.Log("Key:" + userdata.Key + "/" + data.ToString());
                }
            }
        });
    }

    void Log(string logText)
    {
        Debug.Log(logText);
    }
}
