/*
 * Tests the shared mod library against the stubs. The cases cover translation fallback and filling
 * of the game's UI Text table, victory rules run by priority, vote weights with a cancelling
 * Before step, the loot and interaction facades, and the ordering and error logging of
 * HookPipeline. Steps and settings stay in static and AppDomain state for the whole run, which is
 * why parallel execution is turned off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Fusion;
using LycansMods.Shared;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using Xunit;

// État statique partagé : un test à la fois.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LycansMods.Tests
{
    public class SharedTests
    {
        [Fact]
        public void TranslationsFollowTheChoiceThenAFrenchGameLocaleThenTheSystemAndFillTheGameTable()
        {
            string saved = null;
            Translations.PublishLanguageSetting("auto", choice => saved = choice);
            Translations.Add("test.door", "Porte", "Door", "Tür");
            // The wolf entry has no English or German text. In German the French Loup is expected,
            // in Spanish its own Lobo, while the door, having no Spanish text, is expected to give
            // English Door.
            Translations.Add("test.wolf", "Loup", null, null, "Lobo");
            Translations.SetLanguage("de");
            Assert.Equal("de", saved);
            Assert.Equal("Tür", LocalizationSettings.StringDatabase.GetTable("UI Text").GetEntry("test.door").Value);
            Assert.Equal("Loup", Translations.Get("test.wolf"));
            Translations.SetLanguage("es");
            Assert.Equal("Door", Translations.Get("test.door"));
            Assert.Equal("Lobo", Translations.Get("test.wolf"));
            Assert.Equal("Hi", Translations.Text("Salut", "Hi"));
            Assert.Equal("test.unknown", Translations.Get("test.unknown"));
            // After returning to auto, an English game locale is expected to give the Turkish
            // system language, and a French game locale then puts the French text into the table.
            Translations.SetLanguage("auto");
            Application.systemLanguage = SystemLanguage.Turkish;
            LocalizationSettings.SelectedLocale = new Locale("en-US");
            Assert.Equal("tr", Translations.Language);
            LocalizationSettings.SelectedLocale = new Locale("fr-FR");
            Assert.Equal("Porte", LocalizationSettings.StringDatabase.GetTable("UI Text").GetEntry("test.door").Value);
            LocalizationSettings.SelectedLocale = null;
        }

        [Fact]
        public void VictoryRulesRunByPriorityAndStopAtTheFirstDecision()
        {
            // GameState.Spawned stores itself in GameManager.State, and switching it to Meeting is
            // what the context is expected to report as IsMeeting True.
            new NetworkRunner().Spawn<GameState>().Server_SetState(GameState.EGameState.Meeting);
            List<string> seen = new List<string>();
            // This rule is registered at priority 20 before the wolves rule at 10, yet the wolves
            // rule is expected to run first.
            VictoryRules.Decide(20, "villagers", ctx =>
            {
                seen.Add("villagers");
                return ctx.WolvesAlive == 0 ? VictoryDecision.VillagersWin : VictoryDecision.Continue;
            });
            VictoryRules.Decide(10, "wolves", ctx =>
            {
                seen.Add($"wolves {ctx.FromScore} {ctx.WolvesAlive} {ctx.OthersAlive} {ctx.IsMeeting}");
                return ctx.OthersAlive == 0 ? VictoryDecision.WolvesWin : VictoryDecision.Continue;
            });
            // As the recorded strings show, the arguments reach the context as FromScore,
            // WolvesAlive and OthersAlive. With 2 wolves and 0 others the result is WolvesWin and
            // the villagers rule is never reached. With 1 and 3, both rules return Continue.
            Assert.Equal((int)VictoryDecision.WolvesWin, VictoryRules.Run(true, 2, 0));
            Assert.Equal((int)VictoryDecision.Continue, VictoryRules.Run(false, 1, 3));
            Assert.Equal(new[] { "wolves True 2 0 True", "wolves False 1 3 True", "villagers" }, seen);
        }

        [Fact]
        public void VoteWeightsReachTheAfterStepsAndCancelStopsTheLaterBeforeSteps()
        {
            PlayerController mayor = new NetworkRunner().Spawn<PlayerController>();
            PlayerController villager = new NetworkRunner().Spawn<PlayerController>();
            List<int> weights = new List<int>();
            VoteRules.Before(10, "mayor", ctx => ctx.SetWeight(mayor, 2));
            // The veto cancels, so the step at 30 never runs and the villager keeps the default
            // weight of 1. After steps still run and see 2 and 1.
            VoteRules.Before(20, "veto", ctx => ctx.Cancel = true);
            VoteRules.Before(30, "never", ctx => ctx.SetWeight(villager, 5));
            VoteRules.After(10, "count", ctx => weights.AddRange(new[] { ctx.GetWeight(mayor), ctx.GetWeight(villager) }));
            IDictionary<string, object> data = VoteRules.NewData();
            HookPipeline.RunBefore(VoteRules.Method, data);
            HookPipeline.RunAfter(VoteRules.Method, data);
            Assert.Equal(new[] { 2, 1 }, weights);
        }

        [Fact]
        public void LootAndInteractionRulesWrapTheGameMethods()
        {
            NetworkRunner runner = new NetworkRunner();
            GameManager game = runner.Spawn<GameManager>();
            PlayerController player = runner.Spawn<PlayerController>();
            Loot berry = runner.Spawn<Loot>(l => { l.Score = 3; l.Hunger = 20; });
            Loot poison = runner.Spawn<Loot>(l => l.Score = 9);
            List<string> seen = new List<string>();
            // These steps stay registered for the rest of the run, so each one tests this test's
            // own poison loot or player.
            HookPipeline.Register(LootRules.Method, 0, "test", HookPhase.Before, data => data["cancel"] = HookPipeline.Box(data["loot"] == poison));
            HookPipeline.Register(InteractRules.Method, 0, "test", HookPhase.Before, data => data["cancel"] = HookPipeline.Box(data["player"] == player && !(bool)data["isPrimary"]));
            LootRules.After(10, "test", ctx => seen.Add($"{ctx.Player == player} {ctx.Loot.Score} {ctx.Score} {ctx.Hunger}"));
            InteractRules.After(10, "test", ctx => seen.Add($"{ctx.Player == player} {ctx.IsPrimary} {ctx.Handled}"));
            player.Rpc_TakeLoot(berry);
            player.Rpc_TakeLoot(poison);
            player.Interact(false);
            player.Interact(true);
            // Berry gives score 0+3=3 and hunger 20. Poison is cancelled, so it adds no entry and
            // the score stays 3. Interact(false) is cancelled but still reaches After with Handled
            // True, while Interact(true) runs the game body once.
            Assert.Equal(new[] { "True 3 3 20", "True False True", "True True False" }, seen);
            Assert.Equal(3, game.Score);
            Assert.Equal(1, player.Interactions);
        }

        [Fact]
        public void PipelineKeepsRegistrationOrderAtEqualPriorityAndLogsAFailingStep()
        {
            List<string> seen = new List<string>();
            HookPipeline.Register("Test.Order", 5, "b", HookPhase.After, data => seen.Add("b"));
            HookPipeline.Register("Test.Order", 1, "a", HookPhase.After, data => seen.Add("a"));
            HookPipeline.Register("Test.Order", 5, "broken", HookPhase.After, data => throw new InvalidOperationException("boom"));
            // Each step is inserted after the last one with priority at most its own. So a(1) goes
            // before b, and broken(5) and then c(5) go after b, giving a, b, broken, c.
            HookPipeline.Register("Test.Order", 5, "c", HookPhase.After, data => seen.Add("c"));
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            // Log.Warning ends in Console.WriteLine in the stubs, so redirecting standard output
            // captures the failure message.
            Console.SetOut(log);
            HookPipeline.RunAfter("Test.Order", new Dictionary<string, object>());
            Console.SetOut(console);
            Assert.Equal(new[] { "a", "b", "c" }, seen);
            Assert.Contains("broken en échec sur Test.Order", log.ToString());
        }
    }
}
