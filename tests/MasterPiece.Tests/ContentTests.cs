/*
 * Loads every listed font, texture, model and effect through Phibian.Content, so a missing or
 * unreadable asset fails here rather than mid-game. It then checks that the Series4Effects effect
 * exposes two named techniques and eleven named parameters.
 */
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace MasterPiece.Tests
{
    [Collection("Game")]
    public class ContentTests
    {
        /// <summary>
        /// Taking the fixture makes sure the game and its content manager exist before anything is
        /// loaded.
        /// </summary>
        public ContentTests(GameFixture game) { }

        [Fact]
        public void EveryAssetTheCodeLoadsLoads()
        {
            foreach (string name in new[] { "HUDFont", "Arial" })
                Phibian.Content.Load<SpriteFont>("Fonts/" + name);
            // The names are split on single spaces, so each joined literal ends with a space;
            // without it, two names would run together.
            foreach (string name in ("blank black Loading Credits SelectControls About_Arrows AContinue About_Controls " +
                "About_Objective HealthBar Map AttackMarker ChangeToAttack Congrats trialOver WarRoomControls " +
                "DefeatControls Victory Defeat HighScoresBG Water PlainSand PlainMud PlainGrass PlainRock RedRock2 " +
                "PurpleRock DesertWater PlainGrass2 SwampWater SwampRock SwampMud smoke Grass BioBlood fire " +
                "BulletHit WaterSplash Territory1 Territory2 Territory3 Territory4 Territory5 Territory6").Split(' '))
                Phibian.Content.Load<Texture2D>("Textures/" + name);
            foreach (string name in ("Bomb Bullet Diamond DragonFly DragonFlyWing Egg Fish Frog FrogArm FrogLeg " +
                "FrogTongue GatlingBarrels GatlingShield GatlingStock Lillypad1 PineTree Propeller Rock1 Rock2 " +
                "Rocket Spear TimeBomb Tomahawk Torpedo TorpedoTube Tortoise").Split(' '))
                Phibian.Content.Load<Model>("Models/" + name);
            Phibian.Content.Load<Effect>("Effect");
        }

        [Fact]
        public void TerrainEffectHasTheTechniquesAndParametersTerrainSets()
        {
            Effect effect = Phibian.Content.Load<Effect>("Series4Effects");
            // The techniques and parameters are looked up by name, so a renamed one in the effect
            // fails these checks.
            Assert.NotNull(effect.Techniques["MultiTextured"]);
            Assert.NotNull(effect.Techniques["SingleTextured"]);
            foreach (string name in ("xWorld xView xProjection xLightDirection xAmbient xEnableLighting " +
                "xTexture xTexture0 xTexture1 xTexture2 xTexture3").Split(' '))
                Assert.NotNull(effect.Parameters[name]);
        }
    }
}
