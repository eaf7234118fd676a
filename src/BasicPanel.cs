/// <summary>A plain cell.</summary>
public class BasicPanel : PanelDefinition
{
}
