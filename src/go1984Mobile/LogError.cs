/*
 * Keeps a shared error log and writes all of its queued entries to a single file in one pass,
 * replacing any earlier file.
 */
using System.IO;

namespace go1984Mobile
{
	/// <summary>
	/// Langer Fehler Sammler
	/// </summary>
	public class LogError : Log
	{
		/// <summary>
		/// This is the single shared instance, but the public constructor still allows separate
		/// logs to be created.
		/// </summary>
		public static readonly LogError Instance = new LogError();
		
		public LogError():base (1000)
		{}
		
		public void Save()
		{
            var directory = torlaNia.Viewlist.Ⴄ<string, string>(torlaNia.Viewlist.ViewItem.Ⴓ<string>(torlaNia.lwOverlay.Ⴐ<System.Reflection.AssemblyName>(WebClient.license.Ⴍ<System.Reflection.Assembly>(torlaNia.LWCamControl.ClickEventArgs.Ⴅ(799, 825), 24, 58), 'ύ', 'Ϝ'), '\u034F', 782), torlaNia.go1984Player.lwFileTreeViewItem.Ⴃ(5L, 6, 539536713), 'Ī', 'š');

            var filePath = torlaNia.Viewlist.Ⴄ<string, string>(directory, torlaNia.Hostlist.Host.DescendingComparer.Ⴓ(2, null, null, 1212394156), 'Ň', 'Č');
			
			torlaNia.Viewlist.View.DescendingComparer.Ⴈ<string>(directory, 'ã', '\u0095');
			// FileMode.Create truncates an existing file, so each save replaces the previous
			// contents instead of appending to them.
			using(var fs = new FileStream(filePath, FileMode.Create))
			using(var sw = new StreamWriter(fs, System.Text.Encoding.UTF8))
			{
				// Locks the instance for the whole loop, so the queue is written as one consistent
				// snapshot for any code that takes the same lock.
				lock(this)
				{
					foreach(string error in _LogQueue)
					{
						sw.WriteLine(error);
					}
				}
				sw.Close();
			}
		}
	}
}
