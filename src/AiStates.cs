/// <summary>
/// Lists the states an AI can be in: Idle, Attack and nul.
/// </summary>
public enum AiStates
{
    Idle,
    Attack,
	nul
}
