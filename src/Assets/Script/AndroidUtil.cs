/*
 * Queries the Android runtime through JNI proxies for the API level, target SDK, storage state,
 * permissions and app directories. Each query goes through processActivity, which wraps the
 * current Unity activity and disposes the proxies afterwards. Values are cached in static fields,
 * where 0 or null means not yet fetched, so a lookup that yields 0 or null runs again on the next
 * access.
 */
using System;
using UnityEngine;

public static class AndroidUtil {
    #region enum
    /// <summary>
    /// API levels for Android 4.4 and 6.0. PERMISSION_GRANTED equals the value that Android
    /// permission checks return when access is granted.
    /// </summary>
    const int VERSION_CODE_K = 19;
    const int VERSION_CODE_M = 23;
    const int PERMISSION_GRANTED = 0;
    #endregion

    #region fields
    private static string _internalFilesPath = null;
    private static string _internalCachePath;
    private static string _externalFilesPath;
    private static string _externalCachePath;
    private static int _apiLevel;
    private static int _targetSdkVersion;
    #endregion

    #region properties
    /// <summary>
    /// API Levelを取得
    /// </summary>
    public static int apiLevel {
        get {
            // 0 marks an unread value; the first access reads Build.VERSION.SDK_INT, and later
            // accesses use the cache.
            if (_apiLevel == 0) {
                using (var version = new AndroidJavaClass("android.os.Build$VERSION")) {
                    _apiLevel = version.GetStatic<int>("SDK_INT");
                }
            }
            return _apiLevel;
        }
    }

    /// <summary>
    /// targetSdkVersionを取得
    /// </summary>
    public static int targetSdkVersion {
        get {
            if (_targetSdkVersion == 0) {
                processActivity(activity => {
                    // Read from the activity's ApplicationInfo.
                    using (var info = activity.Call<AndroidJavaObject>("getApplicationInfo")) {
                        _targetSdkVersion = info.Get<int>("targetSdkVersion");
                    }
                });
            }
            return _targetSdkVersion;
        }
    }

    /// <summary>
    /// 外部ストレージに書き込みが可能か
    /// </summary>
    public static bool writeableExternalStorage {
        get {
            // From API 19, only the mounted state is checked. Below that, the storage must also be
            // mounted and WRITE_EXTERNAL_STORAGE must be granted.
            if (apiLevel >= VERSION_CODE_K) {
                return getExternalStorageState() == "mounted";
            } else if ((getExternalStorageState() == "mounted")
                && checkSelfPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE)) {
                return true;
            } else {
                return false;
            }
        }
    }

    /// <summary>
    /// 外部ストレージに読み込みが可能か
    /// </summary>
    public static bool readableExternalStorage {
        get {
            var state = getExternalStorageState();
            if (apiLevel >= VERSION_CODE_K) {
                // Read-only mounts count as readable. Below API 19, either the read or the write
                // permission is also needed.
                return state == "mounted" || state == "mounted_ro";
            } else {
                if ((state == "mounted" || state == "mounted_ro")) {
                    if (checkSelfPermission(AndroidPermission.READ_EXTERNAL_STORAGE) || checkSelfPermission(AndroidPermission.WRITE_EXTERNAL_STORAGE)) {
                        return true;
                    }
                }
                return false;
            }
        }
    }

    /// <summary>
    /// 内部ストレージのfilesパス
    /// </summary>
    public static string internalFilesPath {
        get {
            if (_internalFilesPath == null) {
                // getPath returns null when the directory object is null; the cache then stays
                // empty and the next access asks again.
                _internalFilesPath = getPath(activity => {
                    return activity.Call<AndroidJavaObject>("getFilesDir");
                });
            }
            return _internalFilesPath;
        }
    }

    /// <summary>
    /// 内部ストレージのcacheパス
    /// </summary>
    public static string internalCachePath {
        get {
            if (_internalCachePath == null) {
                _internalCachePath = getPath(activity => {
                    return activity.Call<AndroidJavaObject>("getCacheDir");
                });
            }
            return _internalCachePath;
        }
    }

    /// <summary>
    /// 外部ストレージのfilesパス
    /// </summary>
    public static string externalFilesPath {
        get {
            // Stays null, and nothing is cached, while external storage is not writable.
            if (_externalFilesPath == null && writeableExternalStorage == true) {
                _externalFilesPath = getPath(activity => {
                    return activity.Call<AndroidJavaObject>("getExternalFilesDir", null);
                });
            }
            return _externalFilesPath;
        }
    }

    /// <summary>
    /// 外部ストレージのcacheパス
    /// </summary>
    public static string externalCachePath {
        get {
            if (_externalCachePath == null && writeableExternalStorage == true) {
                _externalCachePath = getPath(activity => {
                    return activity.Call<AndroidJavaObject>("getExternalCacheDir");
                });
            }
            return _externalCachePath;
        }
    }

    /// <summary>
    /// 書き込み可能なファイルパス
    /// </summary>
    public static string writableFilesPath {
        get {
            // Falls back to the internal files directory when external storage is not writable.
            if (writeableExternalStorage == true) {
                return externalFilesPath;
            } else {
                return internalFilesPath;
            }
        }
    }
    #endregion

    #region publicmethod
    /// <summary>
    /// アクセス許可を得ているかどうかの問い合わせ(WRITE_EXTERNAL_STTORAGEも含む)
    /// </summary>
    public static bool checkSelfPermission(AndroidPermission permission) {
        // The enum name is appended to the android.permission. prefix; for example,
        // WRITE_EXTERNAL_STORAGE becomes android.permission.WRITE_EXTERNAL_STORAGE.
        return checkSelfPermission("android.permission." + permission.ToString());
    }

    /// <summary>
    /// アクセス許可を得ているかどうかの問い合わせ
    /// </summary>
    public static bool checkSelfPermission(string permission) {
        var result = false;
        // From API 23 the activity answers directly, and older levels ask the PackageManager with
        // this app's identifier. In both cases the result is true only when the returned code
        // equals PERMISSION_GRANTED.
        if (apiLevel >= VERSION_CODE_M) {
            processActivity(activity => {
                result = activity.Call<int>("checkSelfPermission", new object[] { permission }) == PERMISSION_GRANTED;
            });
        } else {
            processActivity(activity => {
                using (var packageManager = activity.Call<AndroidJavaObject>("getPackageManager")) {
                    result = packageManager.Call<int>("checkPermission", new object[] { permission, Application.identifier }) == PERMISSION_GRANTED;
                }
            });
        }
        return result;
    }

    /// <summary>
    /// 外部ストレージの状態を取得
    /// </summary>
    public static string getExternalStorageState() {
        using (var environment = new AndroidJavaClass("android.os.Environment")) {
            // Returns Android's state string, such as mounted or mounted_ro, which the storage
            // properties above compare against.
            return environment.CallStatic<string>("getExternalStorageState");
        }
    }
	#endregion
	#region privatemethod
	/// <summary>
	/// アクティビティを取得して処理を行う
	/// </summary>
	private static void processActivity(Action<AndroidJavaObject> func) {
        // The using blocks dispose both JNI proxies after func returns, so func must not keep the
        // activity.
        using (var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
            using (var activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity")) {
                func(activity);
            }
        }
    }

    private static string getPath(Func<AndroidJavaObject, AndroidJavaObject> func) {
        string path = null;
        processActivity(activity => {
            // The proxy that func returns is disposed here; only its absolute path string is kept.
            using (var file = func(activity)) {
                if (file != null) {
                    path = file.Call<string>("getAbsolutePath");
                }
            }
        });
        return path;
    }
    #endregion
}
