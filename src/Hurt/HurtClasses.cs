/*
 * Describes hits as plain data: each subclass of Standard fixes its type string and position and
 * adds what its kind of hit needs. Constructors derive some fields instead of storing raw input,
 * such as a bomb's range from its damage, a laser's span from a signed distance, and a melee hit's
 * source and target from whether a player made it. Nothing here applies damage.
 */
using System.Collections.Generic;

namespace Hurt
{
    //base classes for hurt classes:
    public class Standard
    {
        public string type;
        public float x;
        public float y;
        public Target target;
        public Source source;
        public bool alwaysHurt;
        public List<GeneralObject> ignoreTargets;
        /// <summary>
        /// Only Throwable passes a time, so every other subclass keeps -1.
        /// </summary>
        public int time = -1;

        /// <summary>
        /// ignoreTargets stays null unless given, so code reading it must allow for null.
        /// </summary>
        public Standard(string type, float x, float y, Target target = Target.everyone, Source source = Source.undefined, bool alwaysHurt = false, List<GeneralObject> ignoreTargets = null, int time = -1)
        {
            this.type = type;
            this.x = x;
            this.y = y;
            this.target = target;
            this.source = source;
            this.alwaysHurt = alwaysHurt;
            this.ignoreTargets = ignoreTargets;
            this.time = time;
        }
    }

    public class Flame : Standard
    {
        public int damage;

        public Flame(int damage, float x, float y, Target target = Target.everyone, Source source = Source.undefined)
            : base("flame", x, y, target, source)
        {
            this.damage = damage;
        }
    }

    public class Melee : Standard
    {
        public float speedX;
        public float speedY;
        public Player player;

        public Melee(string type, float x, float y, float speedX = 0, float speedY = 0, Player player = null, bool alwaysHurt = false)
            : base(type, x, y, Target.everyone, Source.undefined, alwaysHurt)
        {
            this.player = player;
            this.speedX = speedX;
            this.speedY = speedY;
            // The target and source handed to base are always replaced here: without a player the
            // hit comes from a hostile and strikes players; with one, the player's number is cast
            // straight into Source and only non-players are targeted.
            if (player == null)
            {
                source = Source.hostile;
                target = Target.players;
            }
            else
            {
                source = (Source)player.playerNr;
                target = Target.nonPlayers;
            }
        }
    }

    public class Bomb : Standard
    {
        public const float smallBombRange = 40f;
        public const float normalBombRange = 50f;
        public const float bigBombRange = 65f;

        public int damage;
        public float range;
        public bool crateExplosion;

        public Bomb(float x, float y, int damage = 100, Source source = Source.hostile, Target target = Target.everyone, float range = -1f, bool alwaysHurt = false, bool crateExplosion = false)
            : base("bomb", x, y, target, source, alwaysHurt)
        {
            this.damage = damage;
            this.crateExplosion = crateExplosion;

            // -1 means no range was given, so range follows damage: damage 100 is over 80 but at
            // most 130, giving 50; 131 or more gives 65.
            if (range == -1f)
            {
                if (damage <= 80)
                    this.range = smallBombRange;
                else if (damage <= 130)
                    this.range = normalBombRange;
                else
                    this.range = bigBombRange;
            }
            else
                this.range = range;
        }
    }

    public class Laser : Standard
    {
        public int damage;
        public int distance;
        public float maxX;
        public float minX;

        public Laser(float x, float y, int damage = 100, int distance = 0, Source source = Source.undefined, Target target = Target.everyone)
            : base("laser", x, y, target, source)
        {
            this.damage = damage;
            this.distance = distance;

            // Keeps minX at most maxX: x 10 with distance -30 gives minX -20 and maxX 10.
            if (distance >= 0)
            {
                minX = x;
                maxX = x + distance;
            }
            else
            {
                minX = x + distance;
                maxX = x;
            }
        }
    }

    public class Throwable : Standard
    {
        public ThrowableBase throwable;

        /// <summary>
        /// Position, owner as source, targetsHit as ignoreTargets and time all come from the
        /// throwable, so it cannot be null.
        /// </summary>
        public Throwable(ThrowableBase throwable)
            : base("throwable", throwable.x, throwable.y, Target.everyone, throwable.owner, false, throwable.targetsHit, throwable.time)
        {
            this.throwable = throwable;
        }
    }

    public class Bullet : Standard
    {
        public int[] hurtArray;

        /// <summary>
        /// hurtArray needs at least four entries, since elements 2 and 3 become x and y.
        /// </summary>
        public Bullet(int[] hurtArray, Target target, Source source)
            : base("bullet", hurtArray[2], hurtArray[3], target, source)
        {
            this.hurtArray = hurtArray;
        }
    }
}
