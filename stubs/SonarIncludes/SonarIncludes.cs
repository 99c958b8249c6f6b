// Stand-in for EdgeTech's SonarIncludes record definitions, which can't be had here.
// Written from this program's callers and the JSF record layouts (../shared/jsf-layout.md):
// each record is the byte layout of its message body, named fields public, reserved bytes,
// text and arrays left out. Type 86 has no published layout; the one used here is this program's.
using System.Runtime.InteropServices;

namespace SonarIncludes
{
    public enum CoordinateUnit
    {
        ARC_SECS = 2
    }

    public struct TimestampType
    {
        public uint time;
        public uint milliseconds;
    }

    // Message header, 16 bytes in front of every record
    [StructLayout(LayoutKind.Explicit, Size = 16)]
    public struct SonarMessageHeaderType
    {
        [FieldOffset(0)] public ushort startOfMessage;
        [FieldOffset(2)] public byte protocolVersion;
        [FieldOffset(3)] public byte sessionId;
        [FieldOffset(4)] public ushort sonarMessage;
        [FieldOffset(6)] public byte sonarCommand;
        [FieldOffset(7)] public byte subSystem;
        [FieldOffset(8)] public byte channel;
        [FieldOffset(9)] public byte sequenceNumber;
        [FieldOffset(12)] public int byteCount;
    }

    // 80: Sonar Data, the 240-byte ping header; the samples follow it
    [StructLayout(LayoutKind.Explicit, Size = 240)]
    public struct JSFDataType
    {
        [FieldOffset(0)] public int timeSince1970;
        [FieldOffset(4)] public uint startDepth;
        [FieldOffset(8)] public uint pingNum;
        [FieldOffset(16)] public ushort msb;
        [FieldOffset(18)] public ushort lsb1;
        [FieldOffset(20)] public ushort lsb2;
        [FieldOffset(28)] public short traceIdCode;
        [FieldOffset(30)] public ushort validityFlags;
        [FieldOffset(34)] public short dataFormat;
        [FieldOffset(36)] public short antennaToTowAlong;
        [FieldOffset(38)] public short antennaToTowAcross;
        [FieldOffset(44)] public float kmOfPipe;
        [FieldOffset(80)] public int groupCoordX;
        [FieldOffset(84)] public int groupCoordY;
        [FieldOffset(88)] public short coordUnits;
        [FieldOffset(114)] public ushort samples;
        [FieldOffset(116)] public uint sampleInterval;
        [FieldOffset(120)] public ushort adcGain;
        [FieldOffset(122)] public short transmitLevel;
        [FieldOffset(126)] public ushort startFrequency;
        [FieldOffset(128)] public ushort endFrequency;
        [FieldOffset(130)] public ushort sweepLength;
        [FieldOffset(132)] public int pressure;
        [FieldOffset(136)] public int depth;
        [FieldOffset(140)] public ushort sampleFrequency;
        [FieldOffset(142)] public ushort pulseId;
        [FieldOffset(144)] public int altitude;
        [FieldOffset(148)] public float soundSpeed;
        [FieldOffset(152)] public float mixerFrequency;
        [FieldOffset(156)] public short year;
        [FieldOffset(158)] public short day;
        [FieldOffset(160)] public short hour;
        [FieldOffset(162)] public short minute;
        [FieldOffset(164)] public short second;
        [FieldOffset(166)] public short timeBasis;
        [FieldOffset(168)] public short weightingFactor;
        [FieldOffset(170)] public short numberOfPulses;
        [FieldOffset(172)] public ushort heading;
        [FieldOffset(174)] public short pitch;
        [FieldOffset(176)] public short roll;
        [FieldOffset(182)] public short triggerSource;
        [FieldOffset(184)] public ushort markNumber;
        [FieldOffset(186)] public short fixHour;
        [FieldOffset(188)] public short fixMinute;
        [FieldOffset(190)] public short fixSecond;
        [FieldOffset(192)] public short course;
        [FieldOffset(194)] public short speed;
        [FieldOffset(196)] public short fixDay;
        [FieldOffset(198)] public short fixYear;
        [FieldOffset(200)] public uint millisecondsToday;
        [FieldOffset(204)] public ushort adcMax;
        [FieldOffset(216)] public int sphericalCorrection;
        [FieldOffset(220)] public ushort packetNum;
        [FieldOffset(222)] public short adcDecimation;
        [FieldOffset(226)] public short waterTemperature;
        [FieldOffset(228)] public float layback;
        [FieldOffset(236)] public ushort cableOut;
    }

    // 86: SAS Data (no published layout)
    [StructLayout(LayoutKind.Explicit, Size = 34)]
    public struct SASDataType
    {
        [FieldOffset(0)] public short year;
        [FieldOffset(2)] public short month;
        [FieldOffset(4)] public short day;
        [FieldOffset(6)] public short hour;
        [FieldOffset(8)] public short minute;
        [FieldOffset(10)] public double second;
        [FieldOffset(18)] public double latitude;
        [FieldOffset(26)] public double longitude;
    }

    // 2020: Pitch Roll Data
    [StructLayout(LayoutKind.Explicit, Size = 44)]
    public struct PitchRollDataType
    {
        [FieldOffset(0)] public int timeSince1970;
        [FieldOffset(4)] public int milliseconds;
        [FieldOffset(12)] public short accelerationX;
        [FieldOffset(14)] public short accelerationY;
        [FieldOffset(16)] public short accelerationZ;
        [FieldOffset(18)] public short gyroRateX;
        [FieldOffset(20)] public short gyroRateY;
        [FieldOffset(22)] public short gyroRateZ;
        [FieldOffset(24)] public short pitch;
        [FieldOffset(26)] public short roll;
        [FieldOffset(28)] public short temperature;
        [FieldOffset(30)] public ushort deviceInfo;
        [FieldOffset(32)] public short heave;
        [FieldOffset(34)] public ushort heading;
        [FieldOffset(36)] public int validityFlags;
        [FieldOffset(40)] public short yaw;
    }

    // 2060: Pressure Sensor Reading (layout B)
    [StructLayout(LayoutKind.Explicit, Size = 76)]
    public struct DEVPressureType
    {
        [FieldOffset(0)] public int timeSince1970;
        [FieldOffset(4)] public int milliseconds;
        [FieldOffset(12)] public int pressure;
        [FieldOffset(16)] public int temperature;
        [FieldOffset(20)] public int salinity;
        [FieldOffset(24)] public int validityFlags;
        [FieldOffset(28)] public int conductivity;
        [FieldOffset(32)] public int soundSpeed;
        [FieldOffset(36)] public int depth;
    }

    // 2080: Doppler Velocity Log
    [StructLayout(LayoutKind.Explicit, Size = 72)]
    public struct DEVDVLType
    {
        [FieldOffset(0)] public int timeSince1970;
        [FieldOffset(4)] public int milliseconds;
        [FieldOffset(12)] public uint flags;
        [FieldOffset(16)] public int rangeToBottom1;
        [FieldOffset(20)] public int rangeToBottom2;
        [FieldOffset(24)] public int rangeToBottom3;
        [FieldOffset(28)] public int rangeToBottom4;
        [FieldOffset(32)] public short bottomVelocityX;
        [FieldOffset(34)] public short bottomVelocityY;
        [FieldOffset(36)] public short bottomVelocityZ;
        [FieldOffset(38)] public short waterVelocityX;
        [FieldOffset(40)] public short waterVelocityY;
        [FieldOffset(42)] public short waterVelocityZ;
        [FieldOffset(44)] public ushort depth;
        [FieldOffset(46)] public short pitch;
        [FieldOffset(48)] public short roll;
        [FieldOffset(50)] public ushort heading;
        [FieldOffset(52)] public ushort salinity;
        [FieldOffset(54)] public short temperature;
        [FieldOffset(56)] public short soundSpeed;
    }

    // 2090: Situation
    [StructLayout(LayoutKind.Explicit, Size = 276)]
    public struct DEVSituationType
    {
        [FieldOffset(0)] public int timeSince1970;
        [FieldOffset(4)] public int milliseconds;
        [FieldOffset(12)] public uint validityFlags;
        [FieldOffset(20)] public ulong microsecondsSince1970;
        [FieldOffset(28)] public double latitude;
        [FieldOffset(36)] public double longitude;
        [FieldOffset(44)] public double depth;
        [FieldOffset(52)] public double heading;
        [FieldOffset(60)] public double pitch;
        [FieldOffset(68)] public double roll;
        [FieldOffset(76)] public double surge;
        [FieldOffset(84)] public double sway;
        [FieldOffset(92)] public double heave;
        [FieldOffset(100)] public double forwardVelocity;
        [FieldOffset(108)] public double starboardVelocity;
        [FieldOffset(116)] public double downVelocity;
        [FieldOffset(124)] public double northVelocity;
        [FieldOffset(132)] public double eastVelocity;
        [FieldOffset(140)] public double earthDownVelocity;
        [FieldOffset(148)] public double angularRateX;
        [FieldOffset(156)] public double angularRateY;
        [FieldOffset(164)] public double angularRateZ;
        [FieldOffset(172)] public double forwardAcceleration;
        [FieldOffset(180)] public double starboardAcceleration;
        [FieldOffset(188)] public double downAcceleration;
        [FieldOffset(196)] public double latitudeStdDev;
        [FieldOffset(204)] public double longitudeStdDev;
        [FieldOffset(212)] public double depthStdDev;
        [FieldOffset(220)] public double headingStdDev;
        [FieldOffset(228)] public double pitchStdDev;
        [FieldOffset(236)] public double rollStdDev;
    }
}
