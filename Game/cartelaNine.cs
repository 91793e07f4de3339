/// <summary>
/// Card of NineBals, looked up by name; it marks and pays as CartelaSilver does.
/// </summary>
public class cartelaNine : CartelaSilver { }
