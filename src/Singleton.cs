/*
 * Provides two lazy singleton bases. SingletonGeneric finds a scene component of type T on first
 * access and caches it, and returns null once any such component is destroyed or the application
 * quits. SingletonGenericNM builds a plain object once, under a lock, through a non-public
 * constructor.
 */
using UnityEngine;

/// <param name="OnApplicationQuit">어플리케이션 종료시 같이 종료</param>
/// <param name="OnDestroy">오브젝트 파괴시 자동제거</param>
/// <param name="FindObjectOfType">인스턴스 외부에서 생성가능</param>
public class SingletonGeneric<T> : MonoBehaviour where T : MonoBehaviour {
    private static T instance;
    /// <summary>
    /// Static per closed T; nothing here resets it, so after teardown Instance returns null instead
    /// of searching again.
    /// </summary>
    private static bool isDestroyer;
    public static T Instance {
        get {
            if (instance == null && !isDestroyer) {
                instance = FindObjectOfType(typeof(T)) as T;
            }
            return instance;
        }
        protected set {
            instance = value;
        }
    }

    protected virtual void OnApplicationQuit() {
        isDestroyer = true;
        instance = null;
    }

    protected virtual void OnDestroy() {
        isDestroyer = true;
        instance = null;
    }
}

/// <param name="SingletonGenericNM">인스턴스 외부에서 생성할 수 없음</param>
public class SingletonGenericNM<T> where T : class {
    static object _syncobj = new object();
    static volatile T _instance = null;

    public static T Instance {
        get {
            if (_instance == null) {
                CreateInstance();
            }

            return _instance;
        }
    }

    private static void CreateInstance() {
        lock (_syncobj) {
            // Checked again inside the lock so two threads cannot both create an instance.
            if (_instance == null) {
                System.Type type = typeof(T);

                // GetConstructors lists only public instance constructors, so a type with just
                // private or protected ones passes and is built through Activator with nonPublic
                // set.
                var ctor = type.GetConstructors();

                if (ctor.Length != 0) {
                    throw new System.InvalidOperationException(
                        string.Format("{0} has at least one accesible ctor making it impossible to enforce singleton behaviour",
                        type.Name));
                }

                _instance = (T)System.Activator.CreateInstance(type, true);
            }
        }
    }
}
