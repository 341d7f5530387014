/*
 * One notice: its title, a URL string and its creation time.
 */
namespace CustomNetwork
{
	public class NOTICEInfo
	{
		public string title;
		public string url;
		public System.DateTime createDate;
	}
}
