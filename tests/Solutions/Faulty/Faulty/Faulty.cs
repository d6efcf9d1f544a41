/*
 * EquipmentBase gives Name a virtual default, while Tool implements IEquipment directly, not
 * through EquipmentBase.
 */
namespace Inventory
{
    public interface IEquipment { string Name { get; } }

    public class EquipmentBase : IEquipment
    {
        public virtual string Name => "Equipment";
    }

    public class Tool : IEquipment
    {
        public string Name => "Tool";
    }
}
