using VallezaFramework;

/// <summary>
/// Holds the operation model the program runs in, as chosen for the scene.
/// </summary>
public class ModelSelect : SceneComponent
{
    public OperationModel operationModel;

    public override void StartComponent()
    {
    }

    [AddListenerEvent]
    private OperationModel GetOperationModel()
    {
        return operationModel;
    }
}
