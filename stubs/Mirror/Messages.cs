// Stand-in for Mirror (networking): the protocol message structs, message ids, the attributes (plain markers:
// [Command]/[ClientRpc]/[TargetRpc] methods are ordinary calls here), SyncList<T> and SyncVar<T>. Not the vendor's code.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public interface NetworkMessage { }

    /// <summary>
    /// Declares no members in this stub, unlike Mirror's SceneOperation, which names Normal,
    /// LoadAdditive and UnloadAdditive.
    /// </summary>
    public enum SceneOperation : byte {  }

    public struct ReadyMessage : NetworkMessage { }
    public struct NotReadyMessage : NetworkMessage { }
    public struct AddPlayerMessage : NetworkMessage { }
    public struct ObjectSpawnStartedMessage : NetworkMessage { }
    public struct ObjectSpawnFinishedMessage : NetworkMessage { }
    public struct SceneMessage : NetworkMessage { public string sceneName; public SceneOperation sceneOperation; public bool customHandling; }
    public struct CommandMessage : NetworkMessage { public uint netId; public byte componentIndex; public int functionHash; public ArraySegment<byte> payload; }
    public struct RpcMessage : NetworkMessage { public uint netId; public byte componentIndex; public int functionHash; public ArraySegment<byte> payload; }
    public struct SpawnMessage : NetworkMessage
    {
        public uint netId;
        public bool isLocalPlayer;
        public bool isOwner;
        public ulong sceneId;
        public Guid assetId;
        public Vector3 position;
        public Quaternion rotation;
        public Vector3 scale;
        public ArraySegment<byte> payload;
    }
    public struct ChangeOwnerMessage : NetworkMessage { public uint netId; public bool isOwner; public bool isLocalPlayer; }
    public struct ObjectDestroyMessage : NetworkMessage { public uint netId; }
    public struct ObjectHideMessage : NetworkMessage { public uint netId; }
    public struct EntityStateMessage : NetworkMessage { public uint netId; public ArraySegment<byte> payload; }
    public struct NetworkPingMessage : NetworkMessage { public double clientTime; }
    public struct NetworkPongMessage : NetworkMessage { public double clientTime; public double serverTime; }

    // Message framing: a 4-byte id (FNV-1a hash of the type's full name), then Writer<T>.write's bytes.
    public static class NetworkMessageId<T> where T : struct, NetworkMessage
    {
        /// <summary>
        /// Mirror frames each message with a 2-byte ushort id, but this stub computes a 32-bit id
        /// and Pack writes it as a 4-byte int, so the bytes it produces do not follow Mirror's wire
        /// format.
        /// </summary>
        public static readonly int Id = MessagePacking.IdOf(typeof(T));
    }

    public static class MessagePacking
    {
        public static int IdOf(Type type)
        {
            unchecked
            {
                uint hash = 2166136261;
                foreach (char c in type.FullName) { hash ^= c; hash *= 16777619; }
                return (int)hash;
            }
        }

        public static byte[] Pack<T>(T message) where T : struct, NetworkMessage
        {
            var writer = new NetworkWriter();
            writer.WriteInt(NetworkMessageId<T>.Id);
            var write = Writer<T>.write;
            if (write == null) throw new InvalidOperationException("No Writer<" + typeof(T) + "> registered (GeneratedNetworkCode.InitReadWriters must run first).");
            write(writer, message);
            return writer.ToArray();
        }

        public static T Unpack<T>(NetworkReader reader) where T : struct, NetworkMessage
        {
            var read = Reader<T>.read;
            if (read == null) throw new InvalidOperationException("No Reader<" + typeof(T) + "> registered (GeneratedNetworkCode.InitReadWriters must run first).");
            return read(reader);
        }
    }

    public static class Channels { public const int Reliable = 0; }

    [AttributeUsage(AttributeTargets.Method)] public class CommandAttribute : Attribute { public bool requiresAuthority = true; }
    [AttributeUsage(AttributeTargets.Method)] public class ClientRpcAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class TargetRpcAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ServerAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ServerCallbackAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class ClientCallbackAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class SyncVarAttribute : Attribute { public string hook; }

    // One shared list in this single process: changes are seen by server and client at once; Callback reports them.
    public class SyncList<T> : IList<T>, IReadOnlyList<T>
    {
        public enum Operation : byte { OP_ADD, OP_CLEAR, OP_INSERT, OP_REMOVEAT, OP_SET }

        readonly List<T> items = new List<T>();
        public event Action<Operation, int, T, T> Callback;

        public int Count => items.Count;
        public bool IsReadOnly => false;
        public T this[int index]
        {
            get => items[index];
            set { var old = items[index]; items[index] = value; Callback?.Invoke(Operation.OP_SET, index, old, value); }
        }

        public void Add(T item) { items.Add(item); Callback?.Invoke(Operation.OP_ADD, items.Count - 1, default, item); }
        public void AddRange(IEnumerable<T> range) { foreach (var item in range) Add(item); }
        public void Insert(int index, T item) { items.Insert(index, item); Callback?.Invoke(Operation.OP_INSERT, index, default, item); }
        public void RemoveAt(int index) { var old = items[index]; items.RemoveAt(index); Callback?.Invoke(Operation.OP_REMOVEAT, index, old, default); }
        public bool Remove(T item) { int i = items.IndexOf(item); if (i < 0) return false; RemoveAt(i); return true; }
        public void Clear() { items.Clear(); Callback?.Invoke(Operation.OP_CLEAR, 0, default, default); }
        public bool Contains(T item) => items.Contains(item);
        public int IndexOf(T item) => items.IndexOf(item);
        public void CopyTo(T[] array, int arrayIndex) => items.CopyTo(array, arrayIndex);
        public IEnumerator<T> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    // A value holder whose Callback(old, new) fires on change.
    public class SyncVar<T>
    {
        T value;
        public event Action<T, T> Callback;

        public SyncVar(T value) { this.value = value; }

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                var old = this.value;
                this.value = value;
                Callback?.Invoke(old, value);
            }
        }
        public override string ToString() => value?.ToString();
    }
}
