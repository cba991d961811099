/*
 * Pairs app and client settings; one instance is shared by the queue, archiver, transmitter and
 * each request.
 */
namespace ZenteNix.Analytics {

	public class Configuration {
		public AppConfiguration AppConfiguration { get; set; }
		public ClientConfiguration ClientConfiguration { get; set; }
	}

}
