/*
 * Names three kinds of sound: jump, explosion and score.
 */
namespace TalroDor.Spiral
{
    public enum SoundType
    {
        Jump,
        Explosion,
        Score
    }
}
