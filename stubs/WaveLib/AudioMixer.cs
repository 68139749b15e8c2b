// REPLACEMENT of the outside library WaveLib.AudioMixer (a wrapper of the Windows sound mixers),
// which has no served package: only the members the program calls. It reads the same device list
// file as the winmm stand-in (stubs/winmm/winmm.c): COMPANIONS_DEVICES or devices.txt in the
// working directory, one device a line as "in|out<TAB>name[<TAB>default][<TAB>inactive]", read
// anew on every call so that a device can be plugged in while the program runs.
using System;
using System.Collections.Generic;
using System.IO;

namespace WaveLib.AudioMixer
{
    public class MixerDetail
    {
        public int DeviceId { get; internal set; }
        public string MixerName { get; internal set; }
        internal bool IsDefault;
        internal bool IsActive;
    }

    public class MixerLine
    {
        public int Volume { get; internal set; }
        public bool Active { get; internal set; }
        public bool Connected { get; internal set; }
    }

    public class MixerDetails
    {
        private readonly List<MixerDetail> devices;

        internal MixerDetails(List<MixerDetail> aDevices)
        {
            devices = aDevices;
        }

        public int Count
        {
            get { return devices.Count; }
        }

        public MixerDetail this[int aIndex]
        {
            get { return devices[aIndex]; }
        }

        public MixerDetail GetMixerByDeviceId(int aDeviceId)
        {
            return devices.Find(d => d.DeviceId == aDeviceId);
        }
    }

    public class MixerLines
    {
        private readonly List<MixerLine> lines;

        internal MixerLines(List<MixerLine> aLines)
        {
            lines = aLines;
        }

        public int Count
        {
            get { return lines.Count; }
        }

        public MixerLine this[int aIndex]
        {
            get { return lines[aIndex]; }
        }
    }

    /// <summary>
    /// The mixers of the recording ("in") or the playback ("out") devices.
    /// </summary>
    public class Mixer
    {
        private readonly string type;

        internal Mixer(string aType)
        {
            type = aType;
        }

        public int DeviceId { get; set; }

        public MixerDetails Devices
        {
            get { return new MixerDetails(Read()); }
        }

        /// <summary>The first device marked default, else the first device.</summary>
        public int DeviceIdDefault
        {
            get
            {
                List<MixerDetail> devices = Read();
                MixerDetail d = devices.Find(x => x.IsDefault);
                return d != null ? d.DeviceId : 0;
            }
        }

        /// <summary>The lines of the device DeviceId: one, active and connected unless the device is inactive.</summary>
        public MixerLines UserLines
        {
            get
            {
                List<MixerLine> lines = new List<MixerLine>();
                MixerDetail d = Read().Find(x => x.DeviceId == DeviceId);
                if (d != null) lines.Add(new MixerLine { Volume = 50, Active = d.IsActive, Connected = d.IsActive });
                return new MixerLines(lines);
            }
        }

        private List<MixerDetail> Read()
        {
            List<MixerDetail> devices = new List<MixerDetail>();
            string file = Environment.GetEnvironmentVariable("COMPANIONS_DEVICES");
            if (string.IsNullOrEmpty(file)) file = "devices.txt";
            if (!File.Exists(file))
            {
                devices.Add(new MixerDetail { DeviceId = 0, MixerName = type == "in" ? "Mikrofon" : "Reproduktory", IsDefault = true, IsActive = true });
                return devices;
            }
            foreach (string line in File.ReadAllLines(file))
            {
                string[] parts = line.TrimEnd('\r').Split('\t');
                if (parts.Length < 2 || parts[0] != type) continue;
                string name = parts[1].Length > 31 ? parts[1].Substring(0, 31) : parts[1];
                devices.Add(new MixerDetail { DeviceId = devices.Count, MixerName = name, IsDefault = Array.IndexOf(parts, "default") > 1, IsActive = Array.IndexOf(parts, "inactive") < 0 });
            }
            return devices;
        }
    }

    public class Mixers
    {
        public Mixer Recording { get; private set; }
        public Mixer Playback { get; private set; }

        public Mixers()
        {
            Recording = new Mixer("in");
            Playback = new Mixer("out");
        }
    }
}
