/*
 * Abstract MonoBehaviour base that declares the game flow states for its subclasses.
 */
using UnityEngine;

public abstract class GameBase : MonoBehaviour {
    protected enum State {
        Init,
        Lobby,
        Room,
        GameReady,
        Play,
        Replay,
        EndTurn,
        EndGame,
        Exit
    }
}
