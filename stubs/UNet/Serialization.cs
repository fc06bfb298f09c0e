// Stand-in for UNet's (UnityEngine.Networking) ids, messages, NetworkWriter and NetworkReader: a real binary round trip; not Unity's code.
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public struct NetworkInstanceId
    {
        public NetworkInstanceId(uint value) { Value = value; }

        public uint Value { get; }

        public static readonly NetworkInstanceId Invalid = new NetworkInstanceId(uint.MaxValue);
        public static readonly NetworkInstanceId Zero = new NetworkInstanceId(0);

        public bool IsEmpty() => Value == 0;

        public static bool operator ==(NetworkInstanceId a, NetworkInstanceId b) => a.Value == b.Value;
        public static bool operator !=(NetworkInstanceId a, NetworkInstanceId b) => a.Value != b.Value;
        public override bool Equals(object obj) => obj is NetworkInstanceId other && other.Value == Value;
        public override int GetHashCode() => (int)Value;
        public override string ToString() => Value.ToString();
    }

    public class NetworkWriter
    {
        readonly MemoryStream stream = new MemoryStream();
        readonly BinaryWriter w;

        public NetworkWriter() { w = new BinaryWriter(stream, Encoding.UTF8); }

        public short Position => (short)stream.Position;

        public byte[] ToArray() => stream.ToArray();

        public void Write(byte value) => w.Write(value);
        public void Write(short value) => w.Write(value);
        public void Write(ushort value) => w.Write(value);
        public void Write(int value) => w.Write(value);
        public void Write(uint value) => w.Write(value);
        public void Write(bool value) => w.Write(value);
        public void Write(float value) => w.Write(value);
        /// <summary>
        /// Strings get BinaryWriter's 7-bit length prefix and a null is written as empty. The bytes
        /// therefore differ from UNet's 16-bit length format but still read back the same through
        /// this stub's ReadString.
        /// </summary>
        public void Write(string value) => w.Write(value ?? "");
        public void Write(byte[] buffer, int count) => w.Write(buffer, 0, count);

        public void Write(Vector2 value)
        {
            w.Write(value.x);
            w.Write(value.y);
        }

        public void Write(Vector3 value)
        {
            Write((Vector2)value);
            w.Write(value.z);
        }

        public void Write(Quaternion value)
        {
            Write(new Vector3(value.x, value.y, value.z));
            w.Write(value.w);
        }

        public void Write(NetworkInstanceId value) => WritePackedUInt32(value.Value);

        public void Write(GameObject value)
        {
            var identity = value != null ? value.GetComponent<NetworkIdentity>() : null;
            Write(identity != null ? identity.netId : NetworkInstanceId.Zero);
        }

        // Seven bits a byte, low bits first; the top bit says another byte follows.
        public void WritePackedUInt32(uint value)
        {
            // UNet's WritePackedUInt32 uses a different byte layout, so these bytes read back only
            // through this stub's ReadPackedUInt32; for example, 300 is written here as 0xAC then
            // 0x02.
            for (; value >= 0x80; value >>= 7)
                w.Write((byte)(value | 0x80));
            w.Write((byte)value);
        }
    }

    public class NetworkReader
    {
        readonly BinaryReader r;

        public NetworkReader(byte[] buffer) { r = new BinaryReader(new MemoryStream(buffer), Encoding.UTF8); }

        public NetworkReader(NetworkWriter writer) : this(writer.ToArray()) { }

        public uint Position => (uint)r.BaseStream.Position;

        public byte ReadByte() => r.ReadByte();
        public short ReadInt16() => r.ReadInt16();
        public ushort ReadUInt16() => r.ReadUInt16();
        public int ReadInt32() => r.ReadInt32();
        public uint ReadUInt32() => r.ReadUInt32();
        public bool ReadBoolean() => r.ReadBoolean();
        public float ReadSingle() => r.ReadSingle();
        public string ReadString() => r.ReadString();
        public byte[] ReadBytes(int count) => r.ReadBytes(count);
        public Vector2 ReadVector2() => new Vector2(r.ReadSingle(), r.ReadSingle());
        public Vector3 ReadVector3() => new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        public Quaternion ReadQuaternion() => new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
        public NetworkInstanceId ReadNetworkId() => new NetworkInstanceId(ReadPackedUInt32());
        public GameObject ReadGameObject() => ClientScene.FindLocalObject(ReadNetworkId());

        public uint ReadPackedUInt32()
        {
            uint value = 0;
            for (int shift = 0; ; shift += 7)
            {
                byte b = r.ReadByte();
                value |= (uint)(b & 0x7F) << shift;
                if (b < 0x80)
                    return value;
            }
        }
    }

    public abstract class MessageBase
    {
        public virtual void Serialize(NetworkWriter writer) { }

        public virtual void Deserialize(NetworkReader reader) { }
    }

    public delegate void NetworkMessageDelegate(NetworkMessage netMsg);

    public class NetworkMessage
    {
        public short msgType;
        public NetworkConnection conn;
        public NetworkReader reader;
        public int channelId;

        public TMsg ReadMessage<TMsg>() where TMsg : MessageBase, new()
        {
            var msg = new TMsg();
            msg.Deserialize(reader);
            return msg;
        }
    }
}
