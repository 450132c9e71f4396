// Stand-in for the EasyCodeScanner camera QR/barcode scanner plug-in: the "camera" reads the text the host holds up to it.
using System;
using UnityEngine;

public class EasyCodeScanner
{
    // Host: the text on the code held up to the camera; null means nothing is scanned (the scan is cancelled).
    public static string HostCameraText;
    // Seen by the host: whether Initialize was called and how the last scan was launched.
    public static bool Initialized;
    public static string LastMessage;

    public static event Action<string> OnScannerMessage;
    public static event Action<string> OnScannerEvent;
    public static event Action<string> OnDecoderMessage;

    static EasyCodeScanner() { Host.OnReset += ResetAll; }

    public static void Initialize() { Initialized = true; }

    // Opens the scanner; it reads HostCameraText at once and reports it through OnScannerMessage.
    public static void launchScanner(bool showUI, string message, int orientation, bool decodeOnly)
    {
        LastMessage = message;
        if (HostCameraText != null && OnScannerMessage != null) OnScannerMessage(HostCameraText);
    }

    // Tests (and Host.Reset): no code in view, not initialized, no handlers.
    public static void ResetAll()
    {
        HostCameraText = null; Initialized = false; LastMessage = null;
        OnScannerMessage = null; OnScannerEvent = null; OnDecoderMessage = null;
    }
}
