/// <summary>
/// Movement states for characters; PickupCharacterState repeats the same five values.
/// </summary>
public enum CharacterState
{
    Idle = 0,
    Walking = 1,
    Trotting = 2,
    Running = 3,
    Jumping = 4
}

public enum PickupCharacterState
{
    Idle = 0,
    Walking = 1,
    Trotting = 2,
    Running = 3,
    Jumping = 4
}
