/*
 * Defines a red pickup built on PickUp with the Diamond model and a unit sphere for collision,
 * placed at the given position.
 */
#region Using Statements
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
#endregion

namespace MasterPiece
{
    /// <summary>
    /// Score multiplier pickup.
    /// </summary>
    public class Multiplier : PickUp
    {
        static Model Model_Bomb = Phibian.Content.Load<Model>(@"Models/Diamond");

        public Multiplier(Vector3 position) : base(PickUpType.Bomb, Model_Bomb)
        {
            color = Color.Red.ToVector3();
            specular = new Vector3(1, 1, 1);
            SetPosition(position);

            CollisionType = MasterPiece.CollisionType.Sphere;
            BoundingSphere = new BoundingSphere(Vector3.Zero, 1f);
        }

        public override void Update(GameTime gameTime)
        {
            // It marks itself for deletion once it is more than 2 units outside the viewable Z
            // range on either side.
            if (Level.MaxViewableZ + 2 < Position.Z
                || Level.MinViewableZ - 2 > Position.Z)
            {
                Delete = true;
            }
            base.Update(gameTime);
        }
    }
}
