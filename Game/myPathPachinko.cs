/// <summary>
/// Ball path of Pachinko, looked up by name; it runs as myPathHot does.
/// </summary>
public class myPathPachinko : myPathHot { }
