/// <summary>
/// Environment placement for Offline mode, applied as given: world units, degrees and plain scale.
/// </summary>
public class EnvMoveData_Offline
{
    public float posx;
    public float posy;
    public float posz;
    public float rotx;
    public float roty;
    public float rotz;
    public float scalex = 1;
    public float scaley = 1;
    public float scalez = 1;
}
