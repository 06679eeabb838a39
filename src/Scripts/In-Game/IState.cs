/// <summary>
/// 状態
/// </summary>
public interface IState
{
	void Enter();
	void Leave();
	void Update();
}
