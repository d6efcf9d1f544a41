/*
 * Builds an equipment model across two namespaces: Hammer reaches IEquipment through the abstract
 * EquipmentBase, while Screen derives from OldEquipment.DisplayBase and implements IEquipment
 * itself. Storage prints the Name of each item in its list.
 */
using System.Collections.Generic;

namespace OldEquipment
{
    public class DisplayBase { }
}

namespace Inventory
{
    public interface IEquipment { string Name { get; } }

    public abstract class EquipmentBase : IEquipment
    {
        public abstract string Name { get; }
    }

    public class Hammer : EquipmentBase
    {
        public override string Name => "Hammer";
    }

    public class Screen : OldEquipment.DisplayBase, IEquipment
    {
        public string Name => "Screen";
    }

    public class Storage
    {
        private List<IEquipment> items = new List<IEquipment>();

        public void Print()
        {
            foreach (IEquipment item in items)
                System.Console.WriteLine(item.Name);
        }
    }
}
