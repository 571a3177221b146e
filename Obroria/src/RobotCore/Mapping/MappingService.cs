/*
 * Holds one ROS message serializer, built once in the constructor on a registry owned by this
 * instance, and a pose array that callers set and read through a plain property.
 */
using Obroria.RobotCore.Models.Mapping;
using RobSharper.Ros.MessageEssentials;
using RobSharper.Ros.MessageEssentials.Serialization;

namespace Obroria.RobotCore.Mapping
{
    public sealed class MappingService : IMappingService
    {
        private readonly MessageTypeRegistry TypeRegistry = new MessageTypeRegistry();
        private RosMessageSerializer _rosMessageSerializer;
        private Pose[] _poses;

        public RosMessageSerializer Serializer => _rosMessageSerializer;
       
        public Pose[] Poses { get => _poses; set => _poses = value; }
        
        public MappingService()
        {
            _rosMessageSerializer = new RosMessageSerializer(TypeRegistry);
        }
    }
}
