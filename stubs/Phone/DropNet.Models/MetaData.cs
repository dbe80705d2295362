// Stand-in for DropNet.Models.MetaData and UserLogin: they hold what the DropNet stand-in reads from its folder.
using System;
using System.Collections.Generic;

namespace DropNet.Models
{
	public class MetaData
	{
		public string Name { get; set; }
		public string Path { get; set; }
		public string Extension { get; set; }
		public string Size { get; set; }
		public bool Is_Dir { get; set; }
		public DateTime ModifiedDate { get; set; }
		public List<MetaData> Contents { get; set; }
	}

	public class UserLogin
	{
		public string Token { get; set; }
		public string Secret { get; set; }
	}
}
