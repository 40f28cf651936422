/*
 * Declares the game's state enumerations for the camera, creatures, dragonflies, collision shapes
 * and the HUD. It also declares a delegate type whose handlers receive a Creature and a
 * BoundingSphere.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Storage;
#endregion

namespace MasterPiece
{
    public enum CameraState
    {
        None,
        Follow,
        LevelEditor,
        Intro,
        MoveToSelect,
        BackToIntro,
        Paused
    }

    public enum CreatureState
    {
        Normal,
        Controlled,
        Uber
    }

    public enum DragonFlyState
    {
        Normal,
        Dead,
        Spawning
    }

    public enum CollisionType
    {
        Box,
        Sphere,
        None
    }

    public enum HUDState
    {
        normal,
        StatsMenu
    }

    public delegate void CreaturHitCallback(Creature creature, BoundingSphere sphere);
}
