/*
 * Mutable holder of vehicle description strings whose ToString lists every property in full, one
 * per line.
 */
using System.Text;

namespace PdfCenter.Domain.Model;

public class VehicleDto
{
    public string Brand { get; set; }
    public string CabinModel { get; set; }
    public string EcuDiogenesName { get; set; }
    public string EngineModel { get; set; }
    public string Fin { get; set; }
    public string GearModel { get; set; }
    public string LicensePlate { get; set; }
    public string ModelList { get; set; }
    public string ModelRange { get; set; }
    public string ModelRangeName { get; set; }
    public string Odometer { get; set; }
    public string Path { get; set; }
    public string ProductGroup { get; set; }
    public string Vin { get; set; }

    /// <summary>
    /// Writes a header, then one "  Name: value" line for each of the fourteen properties in
    /// alphabetical order, then a closing brace line, so the text ends with a newline. A null
    /// property leaves just "  Name: " because AppendLine(null) adds only the line break. Odometer
    /// is a string, so no number formatting or culture applies to it.
    /// </summary>
    public override string ToString()
    {
        StringBuilder output = new StringBuilder();
        output.AppendLine("class VehicleDto {");
        output.Append("  Brand: ").AppendLine(Brand);
        output.Append("  CabinModel: ").AppendLine(CabinModel);
        output.Append("  EcuDiogenesName: ").AppendLine(EcuDiogenesName);
        output.Append("  EngineModel: ").AppendLine(EngineModel);
        output.Append("  Fin: ").AppendLine(Fin);
        output.Append("  GearModel: ").AppendLine(GearModel);
        output.Append("  LicensePlate: ").AppendLine(LicensePlate);
        output.Append("  ModelList: ").AppendLine(ModelList);
        output.Append("  ModelRange: ").AppendLine(ModelRange);
        output.Append("  ModelRangeName: ").AppendLine(ModelRangeName);
        output.Append("  Odometer: ").AppendLine(Odometer);
        output.Append("  Path: ").AppendLine(Path);
        output.Append("  ProductGroup: ").AppendLine(ProductGroup);
        output.Append("  Vin: ").AppendLine(Vin);
        output.AppendLine("}");
        return output.ToString();
    }
}
