using Android.Runtime;
using Java.Interop;
using System;
using _Java = Java;

namespace Android.Gms.Games.Snapshot
{
    /// <summary>
    /// This interface can be used to alter the metadata associated with a snapshot, such as
    /// changing cover photo or description.
    /// <para>
    /// <h3>Example</h3>
    /// <p>
    /// The example below shows using this class in conjunction with the Snapshots API to change
    /// a snapshot's description to "Updated footer".
    /// <code>
    /// Snapshot mCurrentSaveGame;
    /// SnapshotMetadataChange metadataChange = new SnapshotMetadataChange.Builder()
    ///         .setDescription("Updated footer")
    ///         .build();
    /// </code>
    /// </para>
    /// </summary>
    /// <since version="8.4.0">
    /// </since>
    /// <seealso cref="com.google.android.gms.games.SnapshotsClient" />
    [global::Android.Runtime.Register ("com/google/android/gms/games/snapshot/SnapshotMetadataChange", "", "Android.Gms.Games.Snapshot.ISnapshotMetadataChangeInvoker")]
    public interface ISnapshotMetadataChange : global::Android.Runtime.IJavaObject, global::System.IDisposable, global::Java.Interop.IJavaPeerable
    {
        /// <summary>
        /// The Java class name here must match the interface, because EmptyChange reads its static
        /// field through this table. The final argument marks the type as an interface.
        /// </summary>
        private static readonly JniPeerMembers _members = new XAPeerMembers ("com/google/android/gms/games/snapshot/SnapshotMetadataChange", typeof (ISnapshotMetadataChange), true);

        /// <summary>
        /// Gets the cover image of the snapshot.
        /// </summary>
        /// <returns>
        /// The image, or <c><see langword="null" /></c>.
        /// </returns>
        /// <since version="17.0.0" />
        global::Android.Graphics.Bitmap? CoverImage {
            // The connector string names a handler method and the invoker type in this assembly.
            // Renaming either one breaks the binding from Java.
            [global::Android.Runtime.Register ("getCoverImage", "()Landroid/graphics/Bitmap;", "GetGetCoverImageHandler:Android.Gms.Games.Snapshot.ISnapshotMetadataChangeInvoker, Xamarin.GooglePlayServices.Games")]
            get;
        }

        /// <summary>
        /// Gets the description of the snapshot. This is a developer-supplied string.
        /// </summary>
        /// <remarks>
        ///  If this value is non-null, either the snapshot cover image or description have been
        ///  changed.
        /// </remarks>
        /// <returns>
        /// The new description, or <c><see langword="null" /></c> if the description was not changed.
        /// </returns>
        /// <since version="8.4.0">
        /// </since>
        string? Description {
            [global::Android.Runtime.Register ("getDescription", "()Ljava/lang/String;", "GetGetDescriptionHandler:Android.Gms.Games.Snapshot.ISnapshotMetadataChangeInvoker, Xamarin.GooglePlayServices.Games")]
            get;
        }

        /// <summary>
        /// Gets the played time of a snapshot, in millisec.
        /// <para>
        /// This is the amount of actual time that the user has played of the game, represented by
        /// this snapshot. If the user never played this game before, the value will be
        /// <c><see langword="null" /></c>.
        /// </para>
        /// <para>
        /// A snapshot of Pac-Man played at max speed will have a greater played time than a snapshot
        /// that was played at default speed. Similarly, a snapshot with a <c>ProgressValue</c> of 15000
        /// but a <c>PlayedTime</c> of 30 minutes is progressed faster than a snapshot with
        /// same <c>ProgressValue</c> but a <c>PlayedTime</c> of 60 minutes.
        /// </para>
        /// </summary>
        /// <returns>
        /// empty, unless this snapshot change changed its value.
        /// </returns>
        /// <since version="8.4.0">
        /// </since>
        global::Java.Lang.Long? PlayedTimeMillis {
            // Java's boxed Long is kept instead of long so that null can mean "not changed". A
            // primitive could not tell an unchanged value apart from zero.
            [global::Android.Runtime.Register ("getPlayedTimeMillis", "()Ljava/lang/Long;", "GetGetPlayedTimeMillisHandler:Android.Gms.Games.Snapshot.ISnapshotMetadataChangeInvoker, Xamarin.GooglePlayServices.Games")]
            get;
        }

        /// <summary>
        /// Gets the progress value (in-game progress) of a snapshot.
        /// <para>
        /// This may indicate the most recently attained stage, gold value, or some other
        /// developer-specified value. If the user never played this game before, the value will be
        /// empty.
        ///
        /// <para>
        /// If the user has made no progress in the game since the last time their state was saved, a
        /// change is not required.
        ///
        /// </para>
        /// </para>
        /// </summary>
        /// <returns>
        /// empty, unless this snapshot change changed its value.
        /// </returns>
        /// <since version="8.4.0">
        /// </since>
        global::Java.Lang.Long? ProgressValue {
            [global::Android.Runtime.Register ("getProgressValue", "()Ljava/lang/Long;", "GetGetProgressValueHandler:Android.Gms.Games.Snapshot.ISnapshotMetadataChangeInvoker, Xamarin.GooglePlayServices.Games")]
            get;
        }

        /// <summary>
        /// The Register name must match the Java static field EMPTY_CHANGE exactly.
        /// </summary>
        [global::Android.Runtime.Register ("EMPTY_CHANGE")]
        public static global::Android.Gms.Games.Snapshot.ISnapshotMetadataChange? EmptyChange {
            get {
                // The field key combines the name and the JNI type signature with a dot. The field
                // is read again on every access and is never cached here.
                var __v = _members.StaticFields.GetObjectValue ("EMPTY_CHANGE.Lcom/google/android/gms/games/snapshot/SnapshotMetadataChange;");
                // The local reference from the field read is handed to the wrapper with
                // TransferLocalRef, which releases it. A null field yields null.
                return global::Java.Lang.Object.GetObject<global::Android.Gms.Games.Snapshot.ISnapshotMetadataChange> (__v.Handle, JniHandleOwnership.TransferLocalRef);
            }
        }
    }
}
