#region Using Statements
using Microsoft.Xna.Framework.Input;
#endregion

namespace MasterPiece
{
    /// <summary>
    /// States of an AI-controlled creature.
    /// </summary>
    public enum AIState : int
    {
        Attacking,
        PursuingTarget,
        Searching,
        Evading
    }
} 
