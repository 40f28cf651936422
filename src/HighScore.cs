/*
 * Holds one high-score entry. CompareTo compares the other entry's score against this one, so
 * sorting a list puts the highest scores first.
 */
using System;

namespace MasterPiece
{
    public class HighScore : IComparable<HighScore>
    {
        public string Initials;
        public int Score;

        public Player player = null;

        public HighScore(string initials, int score)
        {
            Initials = initials;
            Score = score;
        }

        public int CompareTo(HighScore other)
        {
            return other.Score.CompareTo(Score);
        }
    }
}
