/*
 * Records game events into a replay session by wrapping game methods with On.* hooks and adding
 * late steps to the shared loot and interaction rule pipelines. Install wires all the handlers.
 * StartGame opens a session, and Rpc_EndGame logs the end and then closes it. Each handler builds
 * a string-keyed dictionary, filled with player data or an object's position, and passes it with a
 * runner to GameReplayRecorder.RecordAction. Most RPC handlers log before calling the original, so
 * the record shows the state before the action; StartGame, Server_SetState, Effect.Spawned and
 * Trap log after it.
 */
using System.Collections.Generic;
using Fusion;
using LycansMods.Shared;
using UnityEngine;

namespace LycansMod.Replay
{
    /// <summary>
    /// Enregistrement des actions de la partie dans le replay, via les hooks du jeu et les
    /// règles partagées de ramassage et d'interaction.
    /// </summary>
    internal static class GameplayReplayHooks
    {
        /// <summary>
        /// Both replay steps below register with this one priority, so changing it moves both
        /// relative to other mods' After steps.
        /// </summary>
        private const int AfterPriority = 900; // tard : après les autres règles

        /// <summary>
        /// Returns null when no GameManager instance exists. It serves the loot step, whose context
        /// carries no runner, and acts as the fallback when an item is null.
        /// </summary>
        private static NetworkRunner Runner
        {
            get { return GameManager.Instance?.Runner; }
        }

        /// <summary>
        /// A null player still yields the same three keys, with "-1" and "(0,0,0)" as fillers. The
        /// position is stored as the Vector3 string, not as numbers.
        /// </summary>
        private static Dictionary<string, object> Player(PlayerController p)
        {
            return new Dictionary<string, object>
            {
                { "player", p != null ? p.Index.ToString() : "-1" },
                { "playerRef", p != null ? p.Ref.PlayerId.ToString() : "-1" },
                { "position", p != null ? p.transform.position.ToString() : "(0,0,0)" }
            };
        }

        /// <summary>
        /// With a null key only "position" is set, as the shot-unlock and portal-light records do.
        /// A null component falls back to "(0,0,0)".
        /// </summary>
        private static Dictionary<string, object> At(Component c, string key, object value)
        {
            Dictionary<string, object> data = new Dictionary<string, object>
            {
                { "position", c != null ? c.transform.position.ToString() : "(0,0,0)" }
            };
            if (key != null) data[key] = value;
            return data;
        }

        public static void Install()
        {
            // The original runs first so the game is set up before the session starts. InitPlayers
            // is then the first record, holding PlayerRegistry.Count.
            On.GameManager.StartGame += (orig, self) =>
            {
                orig(self);
                GameReplayRecorder.StartSession(self.Runner);
                GameReplayRecorder.RecordAction(self.Runner, "InitPlayers", new Dictionary<string, object> { { "count", PlayerRegistry.Count } });
            };

            // The end is logged before the original runs and the session stops after it, so
            // records made while the game ends still land in this session.
            On.GameManager.Rpc_EndGame += (orig, runner, wolfWin) =>
            {
                GameReplayRecorder.RecordAction(runner, "Rpc_EndGame", new Dictionary<string, object> { { "wolfWin", wolfWin } });
                orig(runner, wolfWin);
                GameReplayRecorder.StopSession(runner, "Rpc_EndGame");
            };

            // Logs after the state change, storing the state's name through ToString.
            On.GameState.Server_SetState += (orig, self, state) =>
            {
                orig(self, state);
                GameReplayRecorder.RecordAction(self.Runner, "ServerChangeState", new Dictionary<string, object> { { "value", state.ToString() } });
            };

            LootRules.After(AfterPriority, "mod_replay", ctx =>
            {
                Dictionary<string, object> data = Player(ctx.Player);
                data["Loot"] = ctx.Loot.name;
                data["Score"] = ctx.Score;
                data["Hunger"] = ctx.Hunger;
                GameReplayRecorder.RecordAction(Runner, "PlayerTakeLoot", data);
            });

            // Handled is read in the After phase, so it reflects what earlier rules decided: true
            // is logged as "modded", false as "vanilla". Unlike Player(), ctx.Player.Runner needs
            // a non-null player.
            InteractRules.After(AfterPriority, "mod_replay", ctx =>
            {
                Dictionary<string, object> data = Player(ctx.Player);
                data["isPrimary"] = ctx.IsPrimary;
                data["result"] = ctx.Handled ? "modded" : "vanilla";
                GameReplayRecorder.RecordAction(ctx.Player.Runner, "PlayerInteract", data);
            });

            // The vote is logged before the original, and the target is stored as its PlayerId
            // string.
            On.PlayerController.Rpc_VoteForPlayer += (orig, self, target) =>
            {
                Dictionary<string, object> data = Player(self);
                data["target"] = target.PlayerId.ToString();
                GameReplayRecorder.RecordAction(self.Runner, "PlayerVotePlayer", data);
                orig(self, target);
            };

            On.PlayerController.Rpc_SkipVote += (orig, self) =>
            {
                GameReplayRecorder.RecordAction(self.Runner, "PlayerSkipVote", Player(self));
                orig(self);
            };

            On.PlayerController.Rpc_TransformWolf += (orig, self) =>
            {
                GameReplayRecorder.RecordAction(self.Runner, "PlayerTransform", Player(self));
                orig(self);
            };

            On.PlayerController.Rpc_TransformBack += (orig, self) =>
            {
                GameReplayRecorder.RecordAction(self.Runner, "PlayerUntransform", Player(self));
                orig(self);
            };

            // The dying player comes from Player(self), and the killer is stored only as a
            // PlayerId string.
            On.PlayerController.Rpc_Kill += (orig, self, killer) =>
            {
                Dictionary<string, object> data = Player(self);
                data["killer"] = killer.PlayerId.ToString();
                GameReplayRecorder.RecordAction(self.Runner, "PlayerDeath", data);
                orig(self, killer);
            };

            On.PlayerController.Rpc_Shot += (orig, self, target) =>
            {
                Dictionary<string, object> data = Player(self);
                data["target"] = target.PlayerId.ToString();
                GameReplayRecorder.RecordAction(self.Runner, "PlayerShot", data);
                orig(self, target);
            };

            // The event name depends on IsLocked, read before the original runs. A locked door
            // logs "DoorDamage" and an unlocked one logs "DoorInteractUnlocked".
            On.Door.Rpc_Interact += (orig, self, playerRef) =>
            {
                GameReplayRecorder.RecordAction(self.Runner, self.IsLocked ? "DoorDamage" : "DoorInteractUnlocked",
                    At(self, "player", playerRef.PlayerId.ToString()));
                orig(self, playerRef);
            };

            On.Door.Rpc_Lock += (orig, self, actor) =>
            {
                GameReplayRecorder.RecordAction(self.Runner, "DoorLock", At(self, "player", actor.PlayerId.ToString()));
                orig(self, actor);
            };

            On.Door.Rpc_Unlock += (orig, self, actor) =>
            {
                GameReplayRecorder.RecordAction(self.Runner, "DoorUnlock", At(self, "player", actor.PlayerId.ToString()));
                orig(self, actor);
            };

            On.Door.Rpc_UnlockShot += (orig, self) =>
            {
                GameReplayRecorder.RecordAction(self.Runner, "DoorUnlockShot", At(self, null, null));
                orig(self);
            };

            // The item type name and the runner are null-checked: a null item logs "?" and falls
            // back to the static Runner.
            On.Item.Rpc_ClaimItem += (orig, self, playerRef) =>
            {
                Dictionary<string, object> data = At(self, "player", playerRef.PlayerId.ToString());
                data["item"] = self != null ? self.GetType().Name : "?";
                GameReplayRecorder.RecordAction(self != null ? self.Runner : Runner, "PlayerTakeItem", data);
                orig(self, playerRef);
            };

            // A null item logs "?" as its type and "-1" as its owner.
            On.Item.Use += (orig, self) =>
            {
                Dictionary<string, object> data = At(self, "item", self != null ? self.GetType().Name : "?");
                data["owner"] = self != null ? self.Owner.PlayerId.ToString() : "-1";
                GameReplayRecorder.RecordAction(self != null ? self.Runner : Runner, "use_item", data);
                orig(self);
            };

            // Logs after the original so the effect's spawned fields, such as duration, are read
            // once Spawned has run.
            On.Effect.Spawned += (orig, self) =>
            {
                orig(self);
                GameReplayRecorder.RecordAction(self.Runner, "EffectSpawned", new Dictionary<string, object>
                {
                    { "effect", self.GetType().Name },
                    { "player", self.EffectPlayer.PlayerId.ToString() },
                    { "duration", self.duration }
                });
            };

            // Logs only when a trap goes from holding no player to holding one, comparing
            // TrappedPlayer before and after the original. Triggers on a trap that already holds a
            // player log nothing.
            On.Trap.OnTriggerEnter += (orig, self, other) =>
            {
                bool wasFree = self.TrappedPlayer == PlayerRef.None;
                orig(self, other);
                if (wasFree && self.TrappedPlayer != PlayerRef.None)
                    GameReplayRecorder.RecordAction(self.Runner, "TrapOnTriggerEnter", At(self, "player", self.TrappedPlayer.PlayerId.ToString()));
            };

            On.Ladder.Rpc_RequestClimb += (orig, self, actor) =>
            {
                GameReplayRecorder.RecordAction(self.Runner, "Rpc_RequestClimb", At(self, "player", actor.PlayerId.ToString()));
                orig(self, actor);
            };

            On.Portal.Rpc_DisplayLight += (orig, self) =>
            {
                GameReplayRecorder.RecordAction(self.Runner, "Rpc_DisplayLight", At(self, null, null));
                orig(self);
            };
        }
    }
}
