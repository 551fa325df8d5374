// Stand-in for Mirror (networking): NetworkWriter/NetworkReader as a real little-endian byte buffer, the static
// Writer<T>/Reader<T> slots that GeneratedNetworkCode fills at start, and the Write*/Read* extensions it registers.
// Not the vendor's code.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Mirror
{
    public static class Writer<T> { public static Action<NetworkWriter, T> write; }
    public static class Reader<T> { public static Func<NetworkReader, T> read; }

    public class NetworkWriter
    {
        byte[] buffer = new byte[256];
        public int Position { get; set; }
        public byte[] ToArray() { var a = new byte[Position]; Array.Copy(buffer, a, Position); return a; }

        Span<byte> Take(int count)
        {
            if (Position + count > buffer.Length) Array.Resize(ref buffer, Math.Max(buffer.Length * 2, Position + count));
            var span = new Span<byte>(buffer, Position, count);
            Position += count;
            return span;
        }

        internal void WriteRawByte(byte b) => Take(1)[0] = b;
        internal void WriteRawUInt(uint v) => BinaryPrimitives.WriteUInt32LittleEndian(Take(4), v);
        internal void WriteRawULong(ulong v) => BinaryPrimitives.WriteUInt64LittleEndian(Take(8), v);
        internal void WriteRawUShort(ushort v) => BinaryPrimitives.WriteUInt16LittleEndian(Take(2), v);

        public void WriteBytes(byte[] array, int offset, int count)
        {
            if (count > 0) new ReadOnlySpan<byte>(array, offset, count).CopyTo(Take(count));
        }

        public void Write<T>(T value)
        {
            var w = Writer<T>.write;
            // A missing writer throws here. Mirror logs an error and writes nothing.
            if (w == null) throw new InvalidOperationException("No Writer<" + typeof(T) + "> registered (GeneratedNetworkCode.InitReadWriters must run first).");
            w(this, value);
        }
    }

    public class NetworkReader
    {
        ArraySegment<byte> buffer;
        public int Position { get; set; }

        public NetworkReader(byte[] bytes) { buffer = new ArraySegment<byte>(bytes ?? Array.Empty<byte>()); }
        public int Remaining => buffer.Count - Position;

        internal ReadOnlySpan<byte> Take(int count)
        {
            if (count < 0 || Position + count > buffer.Count)
                throw new System.IO.EndOfStreamException("NetworkReader: cannot read " + count + " bytes at " + Position + " of " + buffer.Count);
            var span = new ReadOnlySpan<byte>(buffer.Array, buffer.Offset + Position, count);
            Position += count;
            return span;
        }

        internal byte ReadRawByte() => Take(1)[0];
        internal ushort ReadRawUShort() => BinaryPrimitives.ReadUInt16LittleEndian(Take(2));
        internal uint ReadRawUInt() => BinaryPrimitives.ReadUInt32LittleEndian(Take(4));
        internal ulong ReadRawULong() => BinaryPrimitives.ReadUInt64LittleEndian(Take(8));

        public byte[] ReadBytes(int count) => Take(count).ToArray();
        public ArraySegment<byte> ReadBytesSegment(int count)
        {
            Take(count);
            return new ArraySegment<byte>(buffer.Array, buffer.Offset + Position - count, count);
        }

        public T Read<T>()
        {
            var r = Reader<T>.read;
            // A missing reader throws here. Mirror logs an error and returns default(T).
            if (r == null) throw new InvalidOperationException("No Reader<" + typeof(T) + "> registered (GeneratedNetworkCode.InitReadWriters must run first).");
            return r(this);
        }
    }

    public static class NetworkWriterExtensions
    {
        static void Opt<T>(NetworkWriter w, T? v, Action<NetworkWriter, T> write) where T : struct
        {
            w.WriteRawByte(v.HasValue ? (byte)1 : (byte)0);
            if (v.HasValue) write(w, v.Value);
        }

        public static void WriteByte(this NetworkWriter writer, byte value) => writer.WriteRawByte(value);
        public static void WriteByteNullable(this NetworkWriter writer, byte? value) => Opt(writer, value, WriteByte);
        public static void WriteSByte(this NetworkWriter writer, sbyte value) => writer.WriteRawByte((byte)value);
        public static void WriteSByteNullable(this NetworkWriter writer, sbyte? value) => Opt(writer, value, WriteSByte);
        public static void WriteChar(this NetworkWriter writer, char value) => writer.WriteRawUShort(value);
        public static void WriteCharNullable(this NetworkWriter writer, char? value) => Opt(writer, value, WriteChar);
        public static void WriteBool(this NetworkWriter writer, bool value) => writer.WriteRawByte(value ? (byte)1 : (byte)0);
        public static void WriteBoolNullable(this NetworkWriter writer, bool? value) => Opt(writer, value, WriteBool);
        public static void WriteShort(this NetworkWriter writer, short value) => writer.WriteRawUShort((ushort)value);
        public static void WriteShortNullable(this NetworkWriter writer, short? value) => Opt(writer, value, WriteShort);
        public static void WriteUShort(this NetworkWriter writer, ushort value) => writer.WriteRawUShort(value);
        public static void WriteUShortNullable(this NetworkWriter writer, ushort? value) => Opt(writer, value, WriteUShort);
        public static void WriteInt(this NetworkWriter writer, int value) => writer.WriteRawUInt((uint)value);
        public static void WriteIntNullable(this NetworkWriter writer, int? value) => Opt(writer, value, WriteInt);
        public static void WriteUInt(this NetworkWriter writer, uint value) => writer.WriteRawUInt(value);
        public static void WriteUIntNullable(this NetworkWriter writer, uint? value) => Opt(writer, value, WriteUInt);
        public static void WriteLong(this NetworkWriter writer, long value) => writer.WriteRawULong((ulong)value);
        public static void WriteLongNullable(this NetworkWriter writer, long? value) => Opt(writer, value, WriteLong);
        public static void WriteULong(this NetworkWriter writer, ulong value) => writer.WriteRawULong(value);
        public static void WriteULongNullable(this NetworkWriter writer, ulong? value) => Opt(writer, value, WriteULong);
        public static void WriteFloat(this NetworkWriter writer, float value) => writer.WriteRawUInt(BitConverter.SingleToUInt32Bits(value));
        public static void WriteFloatNullable(this NetworkWriter writer, float? value) => Opt(writer, value, WriteFloat);
        public static void WriteDouble(this NetworkWriter writer, double value) => writer.WriteRawULong(BitConverter.DoubleToUInt64Bits(value));
        public static void WriteDoubleNullable(this NetworkWriter writer, double? value) => Opt(writer, value, WriteDouble);
        public static void WriteDecimal(this NetworkWriter writer, decimal value) { foreach (int part in decimal.GetBits(value)) writer.WriteInt(part); }
        public static void WriteDecimalNullable(this NetworkWriter writer, decimal? value) => Opt(writer, value, WriteDecimal);

        // Length+1 as a ushort (0 = null), then UTF-8 bytes.
        public static void WriteString(this NetworkWriter writer, string value)
        {
            if (value == null) { writer.WriteRawUShort(0); return; }
            var bytes = Encoding.UTF8.GetBytes(value);
            if (bytes.Length >= ushort.MaxValue) throw new ArgumentException("NetworkWriter.WriteString: string too long (" + bytes.Length + " bytes)");
            writer.WriteRawUShort((ushort)(bytes.Length + 1));
            writer.WriteBytes(bytes, 0, bytes.Length);
        }

        // Count+1 as a uint (0 = null), then the bytes.
        public static void WriteBytesAndSize(this NetworkWriter writer, byte[] buffer)
        {
            if (buffer == null) { writer.WriteRawUInt(0); return; }
            writer.WriteRawUInt((uint)buffer.Length + 1);
            writer.WriteBytes(buffer, 0, buffer.Length);
        }
        public static void WriteBytesAndSizeSegment(this NetworkWriter writer, ArraySegment<byte> segment)
        {
            if (segment.Array == null) { writer.WriteRawUInt(0); return; }
            writer.WriteRawUInt((uint)segment.Count + 1);
            writer.WriteBytes(segment.Array, segment.Offset, segment.Count);
        }

        public static void WriteVector2(this NetworkWriter writer, Vector2 value) { writer.WriteFloat(value.x); writer.WriteFloat(value.y); }
        public static void WriteVector2Nullable(this NetworkWriter writer, Vector2? value) => Opt(writer, value, WriteVector2);
        public static void WriteVector3(this NetworkWriter writer, Vector3 value) { writer.WriteFloat(value.x); writer.WriteFloat(value.y); writer.WriteFloat(value.z); }
        public static void WriteVector3Nullable(this NetworkWriter writer, Vector3? value) => Opt(writer, value, WriteVector3);
        public static void WriteVector4(this NetworkWriter writer, Vector4 value) { writer.WriteFloat(value.x); writer.WriteFloat(value.y); writer.WriteFloat(value.z); writer.WriteFloat(value.w); }
        public static void WriteVector4Nullable(this NetworkWriter writer, Vector4? value) => Opt(writer, value, WriteVector4);
        public static void WriteVector2Int(this NetworkWriter writer, Vector2Int value) { writer.WriteInt(value.x); writer.WriteInt(value.y); }
        public static void WriteVector2IntNullable(this NetworkWriter writer, Vector2Int? value) => Opt(writer, value, WriteVector2Int);
        public static void WriteVector3Int(this NetworkWriter writer, Vector3Int value) { writer.WriteInt(value.x); writer.WriteInt(value.y); writer.WriteInt(value.z); }
        public static void WriteVector3IntNullable(this NetworkWriter writer, Vector3Int? value) => Opt(writer, value, WriteVector3Int);
        public static void WriteColor(this NetworkWriter writer, Color value) { writer.WriteFloat(value.r); writer.WriteFloat(value.g); writer.WriteFloat(value.b); writer.WriteFloat(value.a); }
        public static void WriteColorNullable(this NetworkWriter writer, Color? value) => Opt(writer, value, WriteColor);
        public static void WriteColor32(this NetworkWriter writer, Color32 value) { writer.WriteByte(value.r); writer.WriteByte(value.g); writer.WriteByte(value.b); writer.WriteByte(value.a); }
        public static void WriteColor32Nullable(this NetworkWriter writer, Color32? value) => Opt(writer, value, WriteColor32);
        public static void WriteQuaternion(this NetworkWriter writer, Quaternion value) { writer.WriteFloat(value.x); writer.WriteFloat(value.y); writer.WriteFloat(value.z); writer.WriteFloat(value.w); }
        public static void WriteQuaternionNullable(this NetworkWriter writer, Quaternion? value) => Opt(writer, value, WriteQuaternion);
        public static void WriteRect(this NetworkWriter writer, Rect value) { writer.WriteFloat(value.x); writer.WriteFloat(value.y); writer.WriteFloat(value.width); writer.WriteFloat(value.height); }
        public static void WriteRectNullable(this NetworkWriter writer, Rect? value) => Opt(writer, value, WriteRect);
        public static void WritePlane(this NetworkWriter writer, Plane value) { writer.WriteVector3(value.normal); writer.WriteFloat(value.distance); }
        public static void WritePlaneNullable(this NetworkWriter writer, Plane? value) => Opt(writer, value, WritePlane);
        public static void WriteRay(this NetworkWriter writer, Ray value) { writer.WriteVector3(value.origin); writer.WriteVector3(value.direction); }
        public static void WriteRayNullable(this NetworkWriter writer, Ray? value) => Opt(writer, value, WriteRay);
        public static void WriteMatrix4x4(this NetworkWriter writer, Matrix4x4 value) { for (int i = 0; i < 16; i++) writer.WriteFloat(value[i]); }
        public static void WriteMatrix4x4Nullable(this NetworkWriter writer, Matrix4x4? value) => Opt(writer, value, WriteMatrix4x4);
        public static void WriteGuid(this NetworkWriter writer, Guid value) { var b = value.ToByteArray(); writer.WriteBytes(b, 0, 16); }
        public static void WriteGuidNullable(this NetworkWriter writer, Guid? value) => Opt(writer, value, WriteGuid);

        // Network objects travel as their netId (0 = null); a behaviour adds its component index.
        public static void WriteNetworkIdentity(this NetworkWriter writer, NetworkIdentity value)
        {
            if (value == null) { writer.WriteUInt(0); return; }
            if (value.netId == 0) Debug.LogWarning("Attempted to serialize unspawned NetworkIdentity " + value.name);
            writer.WriteUInt(value.netId);
        }
        public static void WriteNetworkBehaviour(this NetworkWriter writer, NetworkBehaviour value)
        {
            if (value == null || value.netIdentity == null || value.netId == 0) { writer.WriteUInt(0); return; }
            writer.WriteUInt(value.netId);
            writer.WriteByte(value.ComponentIndex);
        }
        public static void WriteTransform(this NetworkWriter writer, Transform value) =>
            writer.WriteNetworkIdentity(value == null ? null : value.GetComponent<NetworkIdentity>());
        public static void WriteGameObject(this NetworkWriter writer, GameObject value) =>
            writer.WriteNetworkIdentity(value == null ? null : value.GetComponent<NetworkIdentity>());
        public static void WriteUri(this NetworkWriter writer, Uri uri) => writer.WriteString(uri?.ToString());

        // Width (-1 = null), height, then the Color32 pixels.
        public static void WriteTexture2D(this NetworkWriter writer, Texture2D texture)
        {
            if (texture == null) { writer.WriteInt(-1); return; }
            writer.WriteInt(texture.width);
            writer.WriteInt(texture.height);
            foreach (var c in texture.GetPixels32()) writer.WriteColor32(c);
        }
        public static void WriteSprite(this NetworkWriter writer, Sprite sprite)
        {
            if (sprite == null) { writer.WriteTexture2D(null); return; }
            writer.WriteTexture2D(sprite.texture);
            writer.WriteRect(sprite.rect);
            writer.WriteVector2(sprite.pivot);
        }

        // Count (-1 = null), then each element through Writer<T>.
        public static void WriteList<T>(this NetworkWriter writer, List<T> list)
        {
            if (list == null) { writer.WriteInt(-1); return; }
            writer.WriteInt(list.Count);
            foreach (var item in list) writer.Write(item);
        }
    }

    public static class NetworkReaderExtensions
    {
        static T? Opt<T>(NetworkReader r, Func<NetworkReader, T> read) where T : struct => r.ReadRawByte() != 0 ? read(r) : (T?)null;

        public static byte ReadByte(this NetworkReader reader) => reader.ReadRawByte();
        public static byte? ReadByteNullable(this NetworkReader reader) => Opt(reader, ReadByte);
        public static sbyte ReadSByte(this NetworkReader reader) => (sbyte)reader.ReadRawByte();
        public static sbyte? ReadSByteNullable(this NetworkReader reader) => Opt(reader, ReadSByte);
        public static char ReadChar(this NetworkReader reader) => (char)reader.ReadRawUShort();
        public static char? ReadCharNullable(this NetworkReader reader) => Opt(reader, ReadChar);
        public static bool ReadBool(this NetworkReader reader) => reader.ReadRawByte() != 0;
        public static bool? ReadBoolNullable(this NetworkReader reader) => Opt(reader, ReadBool);
        public static short ReadShort(this NetworkReader reader) => (short)reader.ReadRawUShort();
        public static short? ReadShortNullable(this NetworkReader reader) => Opt(reader, ReadShort);
        public static ushort ReadUShort(this NetworkReader reader) => reader.ReadRawUShort();
        public static ushort? ReadUShortNullable(this NetworkReader reader) => Opt(reader, ReadUShort);
        public static int ReadInt(this NetworkReader reader) => (int)reader.ReadRawUInt();
        public static int? ReadIntNullable(this NetworkReader reader) => Opt(reader, ReadInt);
        public static uint ReadUInt(this NetworkReader reader) => reader.ReadRawUInt();
        public static uint? ReadUIntNullable(this NetworkReader reader) => Opt(reader, ReadUInt);
        public static long ReadLong(this NetworkReader reader) => (long)reader.ReadRawULong();
        public static long? ReadLongNullable(this NetworkReader reader) => Opt(reader, ReadLong);
        public static ulong ReadULong(this NetworkReader reader) => reader.ReadRawULong();
        public static ulong? ReadULongNullable(this NetworkReader reader) => Opt(reader, ReadULong);
        public static float ReadFloat(this NetworkReader reader) => BitConverter.UInt32BitsToSingle(reader.ReadRawUInt());
        public static float? ReadFloatNullable(this NetworkReader reader) => Opt(reader, ReadFloat);
        public static double ReadDouble(this NetworkReader reader) => BitConverter.UInt64BitsToDouble(reader.ReadRawULong());
        public static double? ReadDoubleNullable(this NetworkReader reader) => Opt(reader, ReadDouble);
        public static decimal ReadDecimal(this NetworkReader reader) => new decimal(new[] { reader.ReadInt(), reader.ReadInt(), reader.ReadInt(), reader.ReadInt() });
        public static decimal? ReadDecimalNullable(this NetworkReader reader) => Opt(reader, ReadDecimal);

        public static string ReadString(this NetworkReader reader)
        {
            ushort size = reader.ReadRawUShort();
            return size == 0 ? null : Encoding.UTF8.GetString(reader.Take(size - 1));
        }
        public static byte[] ReadBytesAndSize(this NetworkReader reader)
        {
            uint count = reader.ReadRawUInt();
            return count == 0 ? null : reader.ReadBytes(checked((int)(count - 1)));
        }
        public static ArraySegment<byte> ReadBytesAndSizeSegment(this NetworkReader reader)
        {
            uint count = reader.ReadRawUInt();
            return count == 0 ? default : reader.ReadBytesSegment(checked((int)(count - 1)));
        }

        public static Vector2 ReadVector2(this NetworkReader reader) => new Vector2(reader.ReadFloat(), reader.ReadFloat());
        public static Vector2? ReadVector2Nullable(this NetworkReader reader) => Opt(reader, ReadVector2);
        public static Vector3 ReadVector3(this NetworkReader reader) => new Vector3(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Vector3? ReadVector3Nullable(this NetworkReader reader) => Opt(reader, ReadVector3);
        public static Vector4 ReadVector4(this NetworkReader reader) => new Vector4(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Vector4? ReadVector4Nullable(this NetworkReader reader) => Opt(reader, ReadVector4);
        public static Vector2Int ReadVector2Int(this NetworkReader reader) => new Vector2Int(reader.ReadInt(), reader.ReadInt());
        public static Vector2Int? ReadVector2IntNullable(this NetworkReader reader) => Opt(reader, ReadVector2Int);
        public static Vector3Int ReadVector3Int(this NetworkReader reader) => new Vector3Int(reader.ReadInt(), reader.ReadInt(), reader.ReadInt());
        public static Vector3Int? ReadVector3IntNullable(this NetworkReader reader) => Opt(reader, ReadVector3Int);
        public static Color ReadColor(this NetworkReader reader) => new Color(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Color? ReadColorNullable(this NetworkReader reader) => Opt(reader, ReadColor);
        public static Color32 ReadColor32(this NetworkReader reader) => new Color32(reader.ReadByte(), reader.ReadByte(), reader.ReadByte(), reader.ReadByte());
        public static Color32? ReadColor32Nullable(this NetworkReader reader) => Opt(reader, ReadColor32);
        public static Quaternion ReadQuaternion(this NetworkReader reader) => new Quaternion(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Quaternion? ReadQuaternionNullable(this NetworkReader reader) => Opt(reader, ReadQuaternion);
        public static Rect ReadRect(this NetworkReader reader) => new Rect(reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat(), reader.ReadFloat());
        public static Rect? ReadRectNullable(this NetworkReader reader) => Opt(reader, ReadRect);
        public static Plane ReadPlane(this NetworkReader reader) => new Plane(reader.ReadVector3(), reader.ReadFloat());
        public static Plane? ReadPlaneNullable(this NetworkReader reader) => Opt(reader, ReadPlane);
        public static Ray ReadRay(this NetworkReader reader) => new Ray(reader.ReadVector3(), reader.ReadVector3());
        public static Ray? ReadRayNullable(this NetworkReader reader) => Opt(reader, ReadRay);
        public static Matrix4x4 ReadMatrix4x4(this NetworkReader reader)
        {
            var m = new Matrix4x4();
            for (int i = 0; i < 16; i++) m[i] = reader.ReadFloat();
            return m;
        }
        public static Matrix4x4? ReadMatrix4x4Nullable(this NetworkReader reader) => Opt(reader, ReadMatrix4x4);
        public static Guid ReadGuid(this NetworkReader reader) => new Guid(reader.Take(16));
        public static Guid? ReadGuidNullable(this NetworkReader reader) => Opt(reader, ReadGuid);

        public static NetworkIdentity ReadNetworkIdentity(this NetworkReader reader) => NetworkServer.FindSpawned(reader.ReadUInt());
        public static NetworkBehaviour ReadNetworkBehaviour(this NetworkReader reader)
        {
            uint netId = reader.ReadUInt();
            if (netId == 0) return null;
            byte index = reader.ReadByte();
            var identity = NetworkServer.FindSpawned(netId);
            if (identity == null) return null;
            var behaviours = identity.NetworkBehaviours;
            return index < behaviours.Length ? behaviours[index] : null;
        }
        public static NetworkBehaviour.NetworkBehaviourSyncVar ReadNetworkBehaviourSyncVar(this NetworkReader reader)
        {
            uint netId = reader.ReadUInt();
            byte index = netId != 0 ? reader.ReadByte() : (byte)0;
            return new NetworkBehaviour.NetworkBehaviourSyncVar(netId, index);
        }
        public static Transform ReadTransform(this NetworkReader reader) { var i = reader.ReadNetworkIdentity(); return i != null ? i.transform : null; }
        public static GameObject ReadGameObject(this NetworkReader reader) { var i = reader.ReadNetworkIdentity(); return i != null ? i.gameObject : null; }
        public static Uri ReadUri(this NetworkReader reader) { var s = reader.ReadString(); return string.IsNullOrEmpty(s) ? null : new Uri(s); }

        public static Texture2D ReadTexture2D(this NetworkReader reader)
        {
            int width = reader.ReadInt();
            if (width < 0) return null;
            int height = reader.ReadInt();
            var pixels = new Color32[width * height];
            for (int i = 0; i < pixels.Length; i++) pixels[i] = reader.ReadColor32();
            var texture = new Texture2D(width, height);
            texture.SetPixels32(pixels);
            texture.Apply();
            return texture;
        }
        public static Sprite ReadSprite(this NetworkReader reader)
        {
            var texture = reader.ReadTexture2D();
            if (texture == null) return null;
            return Sprite.Create(texture, reader.ReadRect(), reader.ReadVector2());
        }

        public static List<T> ReadList<T>(this NetworkReader reader)
        {
            int count = reader.ReadInt();
            if (count < 0) return null;
            var list = new List<T>(Math.Min(count, reader.Remaining));
            for (int i = 0; i < count; i++) list.Add(reader.Read<T>());
            return list;
        }
    }
}
