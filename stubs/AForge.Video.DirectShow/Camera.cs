// Stand-in for the AForge.Video.DirectShow camera package, which is not served here: a plain
// stand-in for the camera device with only the members this project calls. It finds no camera.
using System;
using System.Collections.Generic;
using System.Drawing;

namespace AForge.Video
{
    public class NewFrameEventArgs : EventArgs
    {
        public Bitmap Frame { get; set; }
    }

    public delegate void NewFrameEventHandler(object sender, NewFrameEventArgs eventArgs);
}

namespace AForge.Video.DirectShow
{
    public static class FilterCategory
    {
        public static readonly Guid VideoInputDevice = new Guid("860BB310-5D01-11D0-BD3B-00A0C911CE86");
    }

    public class FilterInfo
    {
        public string Name { get; set; }
        public string MonikerString { get; set; }
    }

    /// <summary>
    /// The devices of a category; there are none here.
    /// </summary>
    public class FilterInfoCollection : List<FilterInfo>
    {
        public FilterInfoCollection(Guid category)
        {
        }
    }

    /// <summary>
    /// A camera that never delivers a frame.
    /// </summary>
    public class VideoCaptureDevice
    {
        public VideoCaptureDevice(string deviceMoniker)
        {
        }

        public event NewFrameEventHandler NewFrame { add { } remove { } }

        public void Start()
        {
        }

        public void SignalToStop()
        {
        }
    }
}
