/*
 * Models the map messages: a grid update, a single location and a cleaning path. Each pairs a
 * MapObroriaHeader with a second Header; the first gives the packet index, the packet count, a
 * compression flag and a decode selector.
 */
using System.Collections.Generic;

namespace Obroria.RobotCore.Models.Mapping
{
	public class MapObroriaHeader
	{
		public int CurrentPacket { get; set; }
		public int NumberOfPackets { get; set; }
		public bool IsCompressed { get; set; }
		public int DecodeFunction { get; set; }
	}


	public class MapUpdateData
	{
		public MapObroriaHeader ObroriaHeader { get; set; }
		
		public Header RosHeader { get; set; }

		/// <summary>
		/// Grid cells are stored as signed bytes. Height and Width give the grid size, and OriginX,
		/// OriginY and Resolution come alongside them.
		/// </summary>
		public List<sbyte> Map { get; set; }
		public int Height { get; set; }
		public int Width { get; set; }
		public double OriginX { get; set; }
		public double OriginY { get; set; }

		public float Resolution { get; set; }
	}


	public class MapLocationData
	{
		public MapObroriaHeader ObroriaHeader { get; set; }
		
		public Header RosHeader { get; set; }

		public double X { get; set; }
		public double Y { get; set; }
	}

	public class MapCleaningPathData
	{
		public MapObroriaHeader ObroriaHeader { get; set; }
		
		public Header RosHeader { get; set; }

		public List<Pose> Poses { get; set; }
	}
}
