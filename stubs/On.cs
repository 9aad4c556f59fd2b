// Remplaçant (stand-in) des hooks MonoMod que HookGen tire du jeu : un délégué par méthode accrochée.
using System;
using Fusion;
using UnityEngine;

namespace On
{
    /// <summary>
    /// Unlike HookGen, which generates a named orig_ and hook_ delegate pair per method and exposes
    /// each hook as an event that detours the method itself, this stub uses generic delegates in
    /// public fields that only take effect where a stub method calls HookChain.
    /// </summary>
    public delegate void Hook<T>(Action<T> orig, T self);

    public delegate void Hook<T, A>(Action<T, A> orig, T self, A arg);

    /// <summary>Exécute une méthode accrochée : le dernier hook ajouté est le plus externe, chaque orig appelle le
    /// suivant et le dernier le corps de la méthode (vide s'il manque).</summary>
    internal static class HookChain
    {
        public static void Run<T>(Hook<T> hooks, T self, Action<T> body = null)
        {
            Chain(hooks, body ?? (x => { }), (hook, next) => x => ((Hook<T>)hook)(next, x))(self);
        }

        public static void Run<T, A>(Hook<T, A> hooks, T self, A arg, Action<T, A> body = null)
        {
            Chain(hooks, body ?? ((x, y) => { }), (hook, next) => (x, y) => ((Hook<T, A>)hook)(next, x, y))(self, arg);
        }

        private static T Chain<T>(Delegate hooks, T body, Func<Delegate, T, T> wrap)
        {
            T orig = body;
            foreach (Delegate hook in hooks?.GetInvocationList() ?? new Delegate[0])
            {
                orig = wrap(hook, orig);
            }
            return orig;
        }
    }

    public static class GameManager
    {
        public static Hook<global::GameManager> Spawned;
        public static Hook<global::GameManager> StartGame;
        public static Hook<NetworkRunner, bool> Rpc_EndGame;
    }

    public static class GameState
    {
        public static Hook<global::GameState, global::GameState.EGameState> Server_SetState;
    }

    public static class PlayerController
    {
        public static Hook<global::PlayerController, PlayerRef> Rpc_VoteForPlayer;
        public static Hook<global::PlayerController> Rpc_SkipVote;
        public static Hook<global::PlayerController> Rpc_TransformWolf;
        public static Hook<global::PlayerController> Rpc_TransformBack;
        public static Hook<global::PlayerController, PlayerRef> Rpc_Kill;
        public static Hook<global::PlayerController, PlayerRef> Rpc_Shot;
        public static Hook<global::PlayerController, global::Loot> Rpc_TakeLoot;
        public static Hook<global::PlayerController, bool> Interact;
    }

    public static class Door
    {
        public static Hook<global::Door, PlayerRef> Rpc_Interact;
        public static Hook<global::Door, PlayerRef> Rpc_Lock;
        public static Hook<global::Door, PlayerRef> Rpc_Unlock;
        public static Hook<global::Door> Rpc_UnlockShot;
    }

    public static class Item
    {
        public static Hook<global::Item, PlayerRef> Rpc_ClaimItem;
        public static Hook<global::Item> Use;
    }

    public static class Effect
    {
        public static Hook<global::Effect> Spawned;
    }

    public static class Trap
    {
        public static Hook<global::Trap, Collider> OnTriggerEnter;
    }

    public static class Ladder
    {
        public static Hook<global::Ladder, PlayerRef> Rpc_RequestClimb;
    }

    public static class Portal
    {
        public static Hook<global::Portal> Rpc_DisplayLight;
    }
}
