/*
 * Lists three jump states: idle, first jump and second jump.
 */
namespace TalroDor.Spiral
{
    public enum JumpState
    {
        Idle,
        FirstJump,
        SecondJump
    }
}
