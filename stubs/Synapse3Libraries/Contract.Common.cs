// Stands in for Synapse 3's libraries (Contract.Common), which are not here: only the members that the plug-in calls.
namespace Contract.Common
{
    using System;

    public class Profile
    {
        public Guid ProfileId { get; set; }

        public string Name { get; set; }
    }

    public class Device
    {
        public int Product_ID { get; set; }

        public int Edition_ID { get; set; }

        public string Name { get; set; }
    }
}
