/// <summary>
/// A group of materials that a skill level-up asks for.
/// </summary>
public class DataMaterialGroup : DataTable<DataMaterialGroup>
{
}
