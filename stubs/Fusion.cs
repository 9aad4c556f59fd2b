// Remplaçant (stand-in) de Photon Fusion : un runner local qui fait apparaître les objets, sans réseau.
using System;
using UnityEngine;

namespace Fusion
{
#pragma warning disable CS0660, CS0661 // == seul, comme l'appelle le code
    public struct PlayerRef
    {
        internal PlayerRef(int playerId)
        {
            PlayerId = playerId;
        }

        public int PlayerId { get; }

        /// <summary>Aucun joueur : les joueurs apparus ont un identifiant à partir de 1.</summary>
        public static PlayerRef None
        {
            get { return default; }
        }

        public static bool operator ==(PlayerRef a, PlayerRef b)
        {
            return a.PlayerId == b.PlayerId;
        }

        public static bool operator !=(PlayerRef a, PlayerRef b)
        {
            return a.PlayerId != b.PlayerId;
        }
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        public NetworkRunner Runner { get; internal set; }

        public virtual void Spawned()
        {
        }
    }

    public class NetworkRunner
    {
        /// <summary>Comme Fusion : un nouveau T sur un nouvel objet, son Runner, onBeforeSpawned, puis Spawned.</summary>
        public T Spawn<T>(Action<T> onBeforeSpawned = null) where T : NetworkBehaviour, new()
        {
            T behaviour = new GameObject(typeof(T).Name).AddComponent<T>();
            behaviour.Runner = this;
            onBeforeSpawned?.Invoke(behaviour);
            behaviour.Spawned();
            return behaviour;
        }
    }
}
