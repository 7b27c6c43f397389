using System;
using System.Collections.Generic;
using System.Windows;

using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Text;

namespace ELRIVEL.Controls {
	/// <summary>
	/// Only [DataMember] properties are written. Saved layouts are matched by property name, so
	/// renaming one leaves its stored value unread and the property at its default. The XML
	/// namespace is the default one for this CLR namespace, spelled out so that writing does not
	/// read the assembly's attributes (a runtime without WPF cannot).
	/// </summary>
	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ELRIVEL.Controls")]
	public class DragPanelInfo {
		[DataMember]
		public TitlePosition TitlePos { get; set; }
		[DataMember]
		public double HoriSplitterHeight { get; set; }
		[DataMember]
		public double VertSplitterWidth { get; set; }
		[DataMember]
		public int RowIndex { get; set; }
		[DataMember]
		public int ColumnIndex { get; set; }
		[DataMember]
		public int ColumnSpan { get; set; }
		[DataMember]
		public int RowSpan { get; set; }

		[DataMember]
		public string UID { get; set; }
		[DataMember]
		public ThicknessWrapper CellThickness { get; set; }
		[DataMember]
		public BrushWrapper CellBrush { get; set; }
		[DataMember]
		public ThicknessWrapper HeaderThickness { get; set; }
		[DataMember]
		public BrushWrapper HeaderBrush { get; set; }
		public String DoExport() {

			MemoryStream ms = new MemoryStream();
			DataContractSerializer formatter = new DataContractSerializer(typeof(DragPanelInfo));
			formatter.WriteObject(ms, this);
			// Rewind after writing, otherwise the reader starts at the end and returns an empty
			// string.
			ms.Position = 0;
			StreamReader sr = new StreamReader(ms);
			String result = sr.ReadToEnd();
			return result;
		}
	}

	[DataContract(Namespace = "http://schemas.datacontract.org/2004/07/ELRIVEL.Controls")]
	public class GridLayoutInfo {
		[DataMember]
		public List<DragPanelInfo> panelInfos { get; set; }
		[DataMember]
		public List<double> ColumnsWidth { get; set; }
		[DataMember]
		public List<double> RowsHeight { get; set; }
		public String DoExport() {
			var ds = new DataContractSerializer(typeof(GridLayoutInfo));
			var ms = new MemoryStream();
			ds.WriteObject(ms, this);
			ms.Position = 0;

			var result = ms.ToArray();
			ms.Close();
			return Encoding.UTF8.GetString(result, 0, result.Length);
		}
		/// <summary>
		/// Expects XML in the shape DoExport writes. The serializer runs no constructor, so a list
		/// missing from the text comes back null, not empty.
		/// </summary>
		public static GridLayoutInfo LoadInfo(String infoString) {
			var ds = new DataContractSerializer(typeof(GridLayoutInfo));
			// Encoded as UTF-8 to mirror the decoding in DoExport.
			var bytes = Encoding.UTF8.GetBytes(infoString);
			var memStream = new MemoryStream(bytes);
			return ds.ReadObject(memStream) as GridLayoutInfo;
		}
	}


}
