// L'hôte : charge le plug-in comme BepInEx, joue une courte partie, affiche le replay (dossier : args[0] ou ici).
using System;
using System.IO;
using System.Linq;
using Fusion;
using LycansMod.Replay;
using UnityEngine;

// Replays land in a Replays subfolder of this folder, which is read back at the end.
Application.persistentDataPath = args.Length > 0 ? args[0] : Directory.GetCurrentDirectory();
// Adding the plugin runs its Awake, which installs the recording hooks, so this has to come before
// any game call.
new GameObject("BepInEx_Manager").AddComponent<ReplayPlugin>();

NetworkRunner runner = new NetworkRunner();
GameManager game = runner.Spawn<GameManager>();
GameState state = runner.Spawn<GameState>();
PlayerController hunter = runner.Spawn<PlayerController>(), seer = runner.Spawn<PlayerController>(), wolf = runner.Spawn<PlayerController>();

game.StartGame();
state.Server_SetState(GameState.EGameState.Play);
hunter.Rpc_TakeLoot(runner.Spawn<Loot>(l => { l.Score = 2; l.Hunger = 25; }));
seer.Interact(true);

state.Server_SetState(GameState.EGameState.Meeting);
hunter.Rpc_VoteForPlayer(wolf.Ref);
seer.Rpc_VoteForPlayer(wolf.Ref);
wolf.Rpc_SkipVote();
state.Server_SetState(GameState.EGameState.Play);

wolf.Rpc_TransformWolf();
wolf.Rpc_TransformBack();
hunter.Rpc_Shot(wolf.Ref);
seer.Rpc_Kill(wolf.Ref);

Door door = runner.Spawn<Door>();
door.Rpc_Lock(hunter.Ref);
door.Rpc_Interact(wolf.Ref);
door.Rpc_Unlock(hunter.Ref);
door.Rpc_Interact(hunter.Ref);
door.Rpc_UnlockShot();

Item item = runner.Spawn<Item>();
item.Rpc_ClaimItem(hunter.Ref);
item.Use();
runner.Spawn<Effect>(e => { e.EffectPlayer = hunter.Ref; e.duration = 7.5f; });

Trap trap = runner.Spawn<Trap>();
Collider body = hunter.gameObject.AddComponent<Collider>();
// The same body enters twice, and the trap body only catches a player while it is free, so the
// second entry leaves TrappedPlayer as it was.
trap.OnTriggerEnter(body);
trap.OnTriggerEnter(body);
runner.Spawn<Ladder>().Rpc_RequestClimb(hunter.Ref);
runner.Spawn<Portal>().Rpc_DisplayLight();
GameManager.Rpc_EndGame(runner, true);

// File names carry the local time to milliseconds, so Max picks the newest replay.
string replay = Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Replays")).Max();
Console.WriteLine(File.ReadAllText(replay));
