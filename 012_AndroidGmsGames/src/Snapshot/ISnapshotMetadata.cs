/*
 * Managed view of the Java SnapshotMetadata interface: read-only getters describing a saved game.
 * It is also parcelable and freezable, so its values can be passed between processes or frozen.
 * Each getter is bound to its Java method through a Register attribute on the get accessor, and
 * its JNI return letter fixes the managed type: F to float, J to long, Z to bool, and object types
 * to strings, Uri, IGame or IPlayer.
 */
using Android.Runtime;
using Java.Interop;

namespace Android.Gms.Games.Snapshot
{
    /// <summary>
    /// The metadata of a saved game: its names, cover image, owner, times and progress.
    /// </summary>
    [Register ("com/google/android/gms/games/snapshot/SnapshotMetadata", "", "Android.Gms.Games.Snapshot.ISnapshotMetadataInvoker")]
    public interface ISnapshotMetadata : global::Android.OS.IParcelable, global::Android.Gms.Common.Data.IFreezable, IJavaObject, IJavaPeerable
    {
        /// <summary>
        /// F in the signature makes the ratio a float.
        /// </summary>
        float CoverImageAspectRatio {
            [Register ("getCoverImageAspectRatio", "()F", "GetGetCoverImageAspectRatioHandler:Android.Gms.Games.Snapshot.ISnapshotMetadataInvoker, Xamarin.GooglePlayServices.Games")] get;
        }

        /// <summary>
        /// The cover image is exposed both as an Android Uri and, below, as a URL string.
        /// </summary>
        global::Android.Net.Uri CoverImageUri {
            [Register ("getCoverImageUri", "()Landroid/net/Uri;", "GetGetCoverImageUriHandler:Android.Gms.Games.Snapshot.ISnapshotMetadataInvoker, Xamarin.GooglePlayServices.Games")] get;
        }

        string CoverImageUrl {
            [Register ("getCoverImageUrl", "()Ljava/lang/String;", "GetGetCoverImageUrlHandler:Android.Gms.Games.Snapshot.ISnapshotMetadataInvoker, Xamarin.GooglePlayServices.Games")] get;
        }

        string Description {
            [Register ("getDescription", "()Ljava/lang/String;", "GetGetDescriptionHandler:Android.Gms.Games.Snapshot.ISnapshotMetadataInvoker, Xamarin.GooglePlayServices.Games")] get;
        }

        /// <summary>
        /// Returned as a plain Java String.
        /// </summary>
        string DeviceName {
            [Register ("getDeviceName", "()Ljava/lang/String;", "GetGetDeviceNameHandler:Android.Gms.Games.Snapshot.ISnapshotMetadataInvoker, Xamarin.GooglePlayServices.Games")] get;
        }

        /// <summary>
        /// Returns the Game object rather than an id.
        /// </summary>
        global::Android.Gms.Games.IGame Game {
            [Register ("getGame", "()Lcom/google/android/gms/games/Game;", "GetGetGameHandler:Android.Gms.Games.Snapshot.ISnapshotMetadataInvoker, Xamarin.GooglePlayServices.Games")] get;
        }

        /// <summary>
        /// Z maps this flag to a managed bool.
        /// </summary>
        bool HasChangePending {
            [Register ("hasChangePending", "()Z", "GetHasChangePendingHandler:Android.Gms.Games.Snapshot.ISnapshotMetadataInvoker, Xamarin.GooglePlayServices.Games")] get;
        }

        /// <summary>
        /// J makes the timestamp a 64-bit long.
        /// </summary>
        long LastModifiedTimestamp {
            [Register ("getLastModifiedTimestamp", "()J", "GetGetLastModifiedTimestampHandler:Android.Gms.Games.Snapshot.ISnapshotMetadataInvoker, Xamarin.GooglePlayServices.Games")] get;
        }

        /// <summary>
        /// The owner comes back as an IPlayer, like the players of the Players interfaces.
        /// </summary>
        global::Android.Gms.Games.IPlayer Owner {
            [Register ("getOwner", "()Lcom/google/android/gms/games/Player;", "GetGetOwnerHandler:Android.Gms.Games.Snapshot.ISnapshotMetadataInvoker, Xamarin.GooglePlayServices.Games")] get;
        }

        /// <summary>
        /// Also a J long, like the timestamp and the progress value.
        /// </summary>
        long PlayedTime {
            [Register ("getPlayedTime", "()J", "GetGetPlayedTimeHandler:Android.Gms.Games.Snapshot.ISnapshotMetadataInvoker, Xamarin.GooglePlayServices.Games")] get;
        }

        /// <summary>
        /// Progress is a 64-bit value, a J long in the signature.
        /// </summary>
        long ProgressValue {
            [Register ("getProgressValue", "()J", "GetGetProgressValueHandler:Android.Gms.Games.Snapshot.ISnapshotMetadataInvoker, Xamarin.GooglePlayServices.Games")] get;
        }

        /// <summary>
        /// SnapshotId and UniqueName are separate strings, each with its own getter.
        /// </summary>
        string SnapshotId {
            [Register ("getSnapshotId", "()Ljava/lang/String;", "GetGetSnapshotIdHandler:Android.Gms.Games.Snapshot.ISnapshotMetadataInvoker, Xamarin.GooglePlayServices.Games")] get;
        }

        string UniqueName {
            [Register ("getUniqueName", "()Ljava/lang/String;", "GetGetUniqueNameHandler:Android.Gms.Games.Snapshot.ISnapshotMetadataInvoker, Xamarin.GooglePlayServices.Games")] get;
        }

        /// <summary>
        /// Shares the Java name getDescription with the Description property but has its own
        /// signature: it writes into the caller's CharArrayBuffer and returns void instead of a
        /// string.
        /// </summary>
        [Register ("getDescription", "(Landroid/database/CharArrayBuffer;)V", "GetGetDescription_Landroid_database_CharArrayBuffer_Handler:Android.Gms.Games.Snapshot.ISnapshotMetadataInvoker, Xamarin.GooglePlayServices.Games")]
        void GetDescription (global::Android.Database.CharArrayBuffer buffer);
    }
}
