// Stand-in for the Vuforia AR engine and camera: trackables whose status the host reports, and a camera device that keeps its settings.
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public abstract class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NOT_FOUND = -1, UNKNOWN, UNDEFINED, DETECTED, TRACKED, EXTENDED_TRACKED }

        [SerializeField] protected string mTrackableName = "";
        protected Status mStatus = Status.UNKNOWN;
        List<ITrackableEventHandler> handlers;

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            if (handlers == null) handlers = new List<ITrackableEventHandler>();
            if (!handlers.Contains(handler)) handlers.Add(handler);
        }

        // Host: name the target (what the data set would give it).
        public void HostSetName(string name) { mTrackableName = name; }

        // Host: the camera now sees the target with this status; every registered handler hears (previous, new).
        public void HostSetStatus(Status status)
        {
            Status prev = mStatus;
            mStatus = status;
            if (handlers == null) return;
            foreach (ITrackableEventHandler h in handlers.ToArray()) h.OnTrackableStateChanged(prev, status);
        }
    }

    public abstract class DataSetTrackableBehaviour : TrackableBehaviour { }

    public abstract class ImageTargetAbstractBehaviour : DataSetTrackableBehaviour
    {
        [SerializeField] protected Vector2 mSize = new Vector2(1, 1);
        public Vector2 GetSize() { return mSize; }
        // Host: the printed target's size in scene units.
        public void HostSetSize(Vector2 size) { mSize = size; }
    }

    public class ImageTargetBehaviour : ImageTargetAbstractBehaviour { }

    public abstract class CylinderTargetAbstractBehaviour : DataSetTrackableBehaviour { }

    public abstract class QCARAbstractBehaviour : MonoBehaviour { }

    public class QCARBehaviour : QCARAbstractBehaviour { }

    public abstract class BackgroundPlaneAbstractBehaviour : MonoBehaviour { }

    public abstract class CloudRecoAbstractBehaviour : MonoBehaviour { }

    public class Image
    {
        public enum PIXEL_FORMAT { UNKNOWN_FORMAT, RGB565, RGB888, GRAYSCALE, YUV, RGBA8888 }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public PIXEL_FORMAT PixelFormat { get; private set; }
        public byte[] Pixels { get; private set; }

        internal Image(int width, int height, PIXEL_FORMAT format)
        {
            Width = width; Height = height; PixelFormat = format;
            int bpp = format == PIXEL_FORMAT.RGBA8888 ? 4 : format == PIXEL_FORMAT.RGB888 ? 3 : format == PIXEL_FORMAT.RGB565 ? 2 : 1;
            Pixels = new byte[width * height * bpp];
        }

        // Resizes the texture to the frame and fills it with the (blank, black) frame.
        public void CopyToTexture(Texture2D texture)
        {
            texture.Resize(Width, Height);
            Color black = new Color(0, 0, 0, 1);
            for (int y = 0; y < Height; y++)
                for (int x = 0; x < Width; x++) texture.SetPixel(x, y, black);
        }
    }

    public class CameraDevice
    {
        public enum CameraDirection { CAMERA_DEFAULT, CAMERA_BACK, CAMERA_FRONT }
        public enum FocusMode { FOCUS_MODE_NORMAL, FOCUS_MODE_TRIGGERAUTO, FOCUS_MODE_CONTINUOUSAUTO, FOCUS_MODE_INFINITY, FOCUS_MODE_MACRO }

        // Host: size of the blank frames the camera delivers.
        public static int HostFrameWidth = 640, HostFrameHeight = 480;

        static CameraDevice instance = NewDefault();
        static CameraDevice() { Host.OnReset += ResetAll; }
        public static CameraDevice Instance { get { return instance; } }

        CameraDirection direction;
        FocusMode focusMode = FocusMode.FOCUS_MODE_NORMAL;

        public bool IsInitialized { get; private set; }
        public bool IsStarted { get; private set; }

        // As the real camera: Init on an initialized camera fails; Deinit (after Stop) resets it.
        public bool Init(CameraDirection cameraDirection)
        {
            if (IsInitialized) return false;
            direction = cameraDirection;
            IsInitialized = true;
            return true;
        }

        public bool Deinit() { IsStarted = false; IsInitialized = false; return true; }
        public bool Start() { IsStarted = IsInitialized; return IsStarted; }
        public bool Stop() { IsStarted = false; return true; }
        public CameraDirection GetCameraDirection() { return direction; }
        public bool SetFocusMode(FocusMode mode) { focusMode = mode; return true; }
        public FocusMode GetFocusMode() { return focusMode; }

        public Image GetCameraImage(Image.PIXEL_FORMAT format)
        {
            if (format == Image.PIXEL_FORMAT.UNKNOWN_FORMAT) return null;
            return new Image(HostFrameWidth, HostFrameHeight, format);
        }

        static CameraDevice NewDefault()
        {
            CameraDevice cd = new CameraDevice();
            cd.Init(CameraDirection.CAMERA_BACK);
            cd.Start();
            return cd;
        }

        // Tests (and Host.Reset): the camera back to its defaults (initialized, started, back-facing, normal focus, 640x480 frames).
        public static void ResetAll()
        {
            instance = NewDefault();
            HostFrameWidth = 640; HostFrameHeight = 480;
        }
    }
}
