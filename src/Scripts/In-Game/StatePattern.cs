/// <summary>
/// 状態遷移
/// </summary>
public class StatePattern<T> where T : class, IState
{
	private T currentState;

	public T CurrentState { get { return currentState; } }

	/// <summary>
	/// Leaves the old state before entering the new one; a null state fails at Enter, and passing
	/// the current state again leaves and re-enters it.
	/// </summary>
	public void ChangeState(T state)
	{
		if (currentState != null)
		{
			currentState.Leave();
		}
		currentState = state;
		currentState.Enter();
	}

	public void Update()
	{
		if (currentState != null)
		{
			currentState.Update();
		}
	}
}
