// Remplaçant (stand-in) du jeu Lycans (son Assembly-CSharp) : ce qu'appellent les mods, les tests et l'exemple.
using Fusion;
using On;
using UnityEngine;

public class GameManager : NetworkBehaviour
{
    public static GameManager Instance;
    public static GameState State;

    public int Score;
    public int MaxScore;

    public override void Spawned()
    {
        HookChain.Run(On.GameManager.Spawned, this, self => Instance = self);
    }

    public void StartGame()
    {
        HookChain.Run(On.GameManager.StartGame, this);
    }

    public static void Rpc_EndGame(NetworkRunner runner, bool wolfWin)
    {
        HookChain.Run(On.GameManager.Rpc_EndGame, runner, wolfWin);
    }
}

public class GameState : NetworkBehaviour
{
    public enum EGameState
    {
        Play,
        Meeting
    }

    public EGameState Current;

    public override void Spawned()
    {
        GameManager.State = this;
    }

    public void Server_SetState(EGameState state)
    {
        HookChain.Run(On.GameState.Server_SetState, this, state, (self, s) => self.Current = s);
    }
}

public static class PlayerRegistry
{
    public static int Count { get; internal set; }
}

public class PlayerController : NetworkBehaviour
{
    public int Index;
    public PlayerRef Ref;
    public int Hunger;
    /// <summary>Interactions faites par le jeu lui-même.</summary>
    public int Interactions;

    public override void Spawned()
    {
        Index = PlayerRegistry.Count++;
        Ref = new PlayerRef(Index + 1);
    }

    public void Rpc_VoteForPlayer(PlayerRef target)
    {
        HookChain.Run(On.PlayerController.Rpc_VoteForPlayer, this, target);
    }

    public void Rpc_SkipVote()
    {
        HookChain.Run(On.PlayerController.Rpc_SkipVote, this);
    }

    public void Rpc_TransformWolf()
    {
        HookChain.Run(On.PlayerController.Rpc_TransformWolf, this);
    }

    public void Rpc_TransformBack()
    {
        HookChain.Run(On.PlayerController.Rpc_TransformBack, this);
    }

    public void Rpc_Kill(PlayerRef killer)
    {
        HookChain.Run(On.PlayerController.Rpc_Kill, this, killer);
    }

    public void Rpc_Shot(PlayerRef target)
    {
        HookChain.Run(On.PlayerController.Rpc_Shot, this, target);
    }

    public void Rpc_TakeLoot(Loot loot)
    {
        HookChain.Run(On.PlayerController.Rpc_TakeLoot, this, loot, (self, l) =>
        {
            GameManager.Instance.Score += l.Score;
            self.Hunger += l.Hunger;
        });
    }

    public void Interact(bool isPrimary)
    {
        HookChain.Run(On.PlayerController.Interact, this, isPrimary, (self, p) => self.Interactions++);
    }
}

public class Loot : NetworkBehaviour
{
    public int Score;
    public int Hunger;
}

public class Door : NetworkBehaviour
{
    public bool IsLocked;

    public void Rpc_Interact(PlayerRef playerRef)
    {
        HookChain.Run(On.Door.Rpc_Interact, this, playerRef);
    }

    public void Rpc_Lock(PlayerRef actor)
    {
        HookChain.Run(On.Door.Rpc_Lock, this, actor, (self, a) => self.IsLocked = true);
    }

    public void Rpc_Unlock(PlayerRef actor)
    {
        HookChain.Run(On.Door.Rpc_Unlock, this, actor, (self, a) => self.IsLocked = false);
    }

    public void Rpc_UnlockShot()
    {
        HookChain.Run(On.Door.Rpc_UnlockShot, this);
    }
}

public class Item : NetworkBehaviour
{
    public PlayerRef Owner;

    public void Rpc_ClaimItem(PlayerRef playerRef)
    {
        HookChain.Run(On.Item.Rpc_ClaimItem, this, playerRef, (self, p) => self.Owner = p);
    }

    public void Use()
    {
        HookChain.Run(On.Item.Use, this);
    }
}

public class Effect : NetworkBehaviour
{
    public PlayerRef EffectPlayer;
    public float duration;

    public override void Spawned()
    {
        HookChain.Run(On.Effect.Spawned, this);
    }
}

public class Trap : NetworkBehaviour
{
    public PlayerRef TrappedPlayer;

    /// <summary>Piège le joueur du collider quand le piège est libre.</summary>
    public void OnTriggerEnter(Collider other)
    {
        HookChain.Run(On.Trap.OnTriggerEnter, this, other, (self, c) =>
        {
            PlayerController player = c.GetComponent<PlayerController>();
            if (self.TrappedPlayer == PlayerRef.None && player != null) self.TrappedPlayer = player.Ref;
        });
    }
}

public class Ladder : NetworkBehaviour
{
    public void Rpc_RequestClimb(PlayerRef actor)
    {
        HookChain.Run(On.Ladder.Rpc_RequestClimb, this, actor);
    }
}

public class Portal : NetworkBehaviour
{
    public void Rpc_DisplayLight()
    {
        HookChain.Run(On.Portal.Rpc_DisplayLight, this);
    }
}
