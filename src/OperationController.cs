/// <summary>
/// Runs an operation's steps. Only its step event is used here: the hint, the button list and the
/// device highlights hide or clear on any step change.
/// </summary>
public class OperationController
{
    //步骤状态变化
    public struct StepStatusOnChange
    {
    }
}
