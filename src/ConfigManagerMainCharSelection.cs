                                           
/// <summary>
/// Subclass of ConfigManager that adds no members of its own.
/// </summary>
public class ConfigManagerMainCharSelection : ConfigManager {}
