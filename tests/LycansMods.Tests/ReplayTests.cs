/*
 * Plays a short game through the replay plugin's hooks on the stub runtime and checks the JSON
 * file left behind: first the order of the action names, then a few data values by index. Each run
 * writes into a fresh temporary folder, so exactly one replay file is expected.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Fusion;
using LycansMod.Replay;
using UnityEngine;
using Xunit;

namespace LycansMods.Tests
{
    public class ReplayTests
    {
        [Fact]
        public void AGameIsRecordedInOrderFromStartGameToItsEnd()
        {
            Application.persistentDataPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            new GameObject("BepInEx_Manager").AddComponent<ReplayPlugin>();
            NetworkRunner runner = new NetworkRunner();
            GameManager game = runner.Spawn<GameManager>();
            PlayerController wolf = runner.Spawn<PlayerController>();
            PlayerController villager = runner.Spawn<PlayerController>();
            // This call comes before StartGame, and the expected list holds a single
            // PlayerInteract, which belongs to the later call.
            villager.Interact(true);

            game.StartGame();
            villager.Rpc_TakeLoot(runner.Spawn<Loot>(l => { l.Score = 4; l.Hunger = 10; }));
            villager.Interact(true);
            villager.Rpc_Kill(wolf.Ref);
            Door door = runner.Spawn<Door>();
            door.Rpc_Lock(villager.Ref);
            door.Rpc_Interact(wolf.Ref);
            door.Rpc_Unlock(villager.Ref);
            door.Rpc_Interact(villager.Ref);
            Collider body = wolf.gameObject.AddComponent<Collider>();
            Trap trap = runner.Spawn<Trap>();
            // The same collider enters twice, yet only one TrapOnTriggerEnter is expected.
            trap.OnTriggerEnter(body);
            trap.OnTriggerEnter(body);
            GameManager.Rpc_EndGame(runner, true);

            string file = Assert.Single(Directory.GetFiles(Path.Combine(Application.persistentDataPath, "Replays")));
            JsonElement actions = JsonDocument.Parse(File.ReadAllText(file)).RootElement.GetProperty("actions");
            Assert.Equal(new[] { "InitPlayers", "PlayerTakeLoot", "PlayerInteract", "PlayerDeath", "DoorLock", "DoorDamage", "DoorUnlock", "DoorInteractUnlocked", "TrapOnTriggerEnter", "Rpc_EndGame" },
                actions.EnumerateArray().Select(action => action.GetProperty("action").GetString()));
            JsonElement Data(int i) => actions[i].GetProperty("data");
            string wolfId = wolf.Ref.PlayerId.ToString();
            // PlayerRegistry.Count is static and keeps growing across tests, so the recorded count
            // is compared with its current value rather than a fixed number.
            Assert.Equal(PlayerRegistry.Count, Data(0).GetProperty("count").GetInt32());
            Assert.Equal(4, Data(1).GetProperty("Score").GetInt32());
            Assert.Equal(10, Data(1).GetProperty("Hunger").GetInt32());
            Assert.Equal("vanilla", Data(2).GetProperty("result").GetString());
            // Rpc_Kill is called on the villager with the wolf's ref, so the recorded killer is
            // expected to be the wolf's id as a string.
            Assert.Equal(wolfId, Data(3).GetProperty("killer").GetString());
            Assert.Equal(wolfId, Data(5).GetProperty("player").GetString());
            Assert.Equal(wolfId, Data(8).GetProperty("player").GetString());
            Assert.True(Data(9).GetProperty("wolfWin").GetBoolean());
        }
    }
}
