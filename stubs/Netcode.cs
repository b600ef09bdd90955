// Stand-in for Unity Netcode, its UNet transport and Unity.Collections: one process with no remote peer; RPCs run in place.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Unity.Netcode
{
    public class NetworkManager : Component
    {
        public static NetworkManager Singleton;
        public GameObject PlayerPrefab;
        public bool IsServer, IsHost;

        public NetworkManager() => Singleton = this;

        public void StartServer() => IsServer = true;

        public void StartHost()
        {
            IsServer = IsHost = true;
            SpawnPlayer();
        }

        /// <summary>
        /// Spawns a local player at once with no server to reach, where Netcode would connect first
        /// and let the server spawn it.
        /// </summary>
        public void StartClient() => SpawnPlayer();
        public void Shutdown() => IsServer = IsHost = false;
        void SpawnPlayer() => Instantiate(PlayerPrefab, Vector3.zero, Quaternion.identity).GetComponent<NetworkObject>().Spawn();
    }

    public class NetworkObject : Component
    {
        public bool IsSpawned;
        public void Spawn() => IsSpawned = true;
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Any spawned object counts as owned here; Netcode checks the owner's client id.
        /// </summary>
        public bool IsOwner => GetComponent<NetworkObject>().IsSpawned;
    }

    public abstract class NetworkVariableBase
    {
        internal abstract NetworkVariableBase Copy();
    }

    public class NetworkVariable<T> : NetworkVariableBase
    {
        public delegate void OnValueChangedDelegate(T previousValue, T newValue);
        public OnValueChangedDelegate OnValueChanged;
        T value;

        public NetworkVariable(T value = default) => this.value = value;

        public T Value
        {
            get => value;
            set {
                T previous = this.value;
                this.value = value;
                if (!EqualityComparer<T>.Default.Equals(previous, value)) OnValueChanged?.Invoke(previous, value);
            }
        }

        internal override NetworkVariableBase Copy() => new NetworkVariable<T>(value);
    }

    public class ServerRpcAttribute : Attribute
    {
    }

    public class ClientRpcAttribute : Attribute
    {
    }
}

namespace Unity.Netcode.Transports.UNET
{
    public class UNetTransport : Component
    {
        public string ConnectAddress;
        public int ConnectPort, ServerListenPort;
    }
}

namespace Unity.Collections
{
    public struct FixedString64Bytes
    {
        string value;
        public static implicit operator FixedString64Bytes(string s) => new FixedString64Bytes { value = s };
        public override string ToString() => value ?? "";
    }
}
