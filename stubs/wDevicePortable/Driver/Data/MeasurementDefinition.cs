// Stand-in for the device library wDevicePortable: how a device derives its values.
namespace wDevicePortable.Driver.MeasurementDefinition
{
   public class MeasurementDefinitionData
   {
   }
}
