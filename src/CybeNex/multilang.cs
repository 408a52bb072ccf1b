/*
 * Supplies user-interface strings looked up by tag. The default English table comes from an
 * embedded `english.xml` resource, and optional translations come from `.lng` XML files in a
 * directory. The constructor builds the default table and an empty translation table with the same
 * tags, and sorts both by tag. It then records every `.lng` file whose root is `language` with a
 * `lang` attribute. `SetLanguage` fills the translation table from the chosen file, and the
 * indexer binary-searches whichever table `currentLanguage` selects.
 */
using System;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Collections;

namespace CybeNex
{
	public class multilang
	{
		/// <summary>
		/// Orders entries by tag with `string.CompareTo`. `Array.Sort` and the indexer's
		/// `BinarySearch` both use it, so a lookup finds what sorting placed.
		/// </summary>
		public class TagComparer : IComparer
		{
			int IComparer.Compare( Object x, Object y )
			{
				langItem a = (langItem)x;
				langItem b = (langItem)y;

				return a.tag.CompareTo(b.tag);
			}
		}

		private class langItem
		{
			public string tag;
			public string tag_value;

			public langItem()
			{
			}
		}

		private class langs
		{
			public string language;
			public string fullFileName;

			public langs()
			{
			}
		}
	
		/// <summary>
		/// Holds the same tags as `defaultItems` in the same sorted order, but with translated
		/// values.
		/// </summary>
		langItem[] Items;
		langItem[] defaultItems;
		langs[] langList;
		int itemsCount;
		string mainLang;
		/// <summary>
		/// -1 selects `defaultItems` and `mainLang`; any other value is an index into `langList`.
		/// </summary>
		int currentLanguage;

		public string this[string tag]
		{
			get
			{
				int index;
				langItem tmp;
				IComparer _cmp = new TagComparer();

				tmp = new langItem();
				tmp.tag = tag;

				// A tag missing from the table gives "". While a translation is active, a tag the
				// `.lng` file lacks also gives "" rather than the English text.
				if(currentLanguage == -1)
				{
					index = Array.BinarySearch(defaultItems, 0, defaultItems.Length, tmp, _cmp);
					if(index >= 0)
					{
						return defaultItems[index].tag_value;
					}
				}
				else
				{
					index = Array.BinarySearch(Items, 0, Items.Length, tmp, _cmp);
					if(index >= 0)
					{
						return Items[index].tag_value;
					}
				}
				return "";
			}
		}

		public multilang(string NameSpace, string LangDirectory)
		{
			System.Reflection.Assembly tmp_ass;
			System.IO.Stream tmp_str;
			tmp_ass = System.Reflection.Assembly.GetExecutingAssembly();
			tmp_str = tmp_ass.GetManifestResourceStream(NameSpace + ".english.xml");
			XmlDocument _xml;
			XmlNode _docNode;
			_xml = new XmlDocument();
			
			_xml.Load(tmp_str);
			_docNode = _xml.DocumentElement;

			// Each child node of the root becomes one entry, named by its node name.
			itemsCount = _docNode.ChildNodes.Count;
			// The resource root must carry a `lang` attribute; its value is the name that
			// `SetLanguage` and `AvailableLanguages` use for the default language.
			mainLang = _docNode.Attributes["lang"].InnerText;

			Items = new langItem[itemsCount];
			defaultItems = new langItem[itemsCount];
			int i=0;
			foreach(XmlNode _curNode in _docNode.ChildNodes)
			{
				defaultItems[i] = new langItem();
				Items[i] = new langItem();
				defaultItems[i].tag = _curNode.Name;
				Items[i].tag = _curNode.Name;
				defaultItems[i].tag_value = _curNode.InnerText;
				Items[i].tag_value = "";
				i++;
			}

			IComparer _cmp = new TagComparer();
			// Both arrays must be sorted with this comparer before the indexer's binary search can
			// be used.
			Array.Sort(defaultItems, 0, itemsCount, _cmp);
			Array.Sort(Items, 0, itemsCount, _cmp);

			currentLanguage = -1;

			// поиск файлов языков
			string[] s;
			langs[] lng;

			XmlDocument xml;
			XmlNode docNode;

			xml = new XmlDocument();
			// Leaves external references in the `.lng` files unresolved.
			xml.XmlResolver = null;
			
			s = Directory.GetFiles(LangDirectory, "*.lng");
			if(s.Length> 0)
			{
				// Sized for every file found, but only accepted files are counted in `fileCount`,
				// and `langList` copies just those.
				lng = new langs[s.Length];

				int fileCount = 0;
				foreach(string fileName in s)
				{
					// A file that fails to load or parse is skipped without notice.
					try
					{
						xml.Load(fileName);
						docNode = xml.DocumentElement;
						if((docNode.Name == "language") && (docNode.Attributes["lang"] != null) )
						{
							if(docNode.Attributes["lang"].InnerText != "English")
							{
								lng[fileCount] = new langs();
								lng[fileCount].language = docNode.Attributes["lang"].InnerText;
								lng[fileCount].fullFileName = fileName;
								fileCount++;
							}
						}
					}
					catch(Exception)
					{
					}
				}

				langList = new langs[fileCount];
				for(i=0; i<fileCount; ++i)
				{
					langList[i] = new langs();
					langList[i].language = lng[i].language;
					langList[i].fullFileName = lng[i].fullFileName;
				}
			}
			else
				langList = null;
		}
		
		public string GetLanguage()
		{
			if(currentLanguage == -1)
			{
				return mainLang;
			}
			return langList[currentLanguage].language;
		}

		public bool SetLanguage(string lang)
		{
			// Switching back to the main language needs no file, because `defaultItems` is already
			// filled.
			if(mainLang == lang)
			{
				currentLanguage = -1;
				return true;
			}
			if(langList != null && langList.Length >0)
			{
				for(int i=0; i<langList.Length; ++i)
				{
					if(lang == langList[i].language)
					{
						XmlDocument _xml;
						XmlNode _docNode;
						_xml = new XmlDocument();
						_xml.XmlResolver = null;
			
						// The file is read again on each switch. If loading throws, the exception
						// leaves this method before `Items` is cleared and `currentLanguage` is
						// unchanged.
						_xml.Load(langList[i].fullFileName);
						_docNode = _xml.DocumentElement;

						// Values left by a previous language are cleared, so tags absent from
						// this file give "".
						for(int j=0; j<itemsCount; j++)
						{
							Items[j].tag_value = "";
						}
						// Nodes whose name matches no tag are ignored. If a name repeats, the last
						// node's text wins.
						foreach(XmlNode _curNode in _docNode.ChildNodes)
						{
							for(int j=0; j<itemsCount; j++)
							{
								if(Items[j].tag == _curNode.Name)
								{
									Items[j].tag_value = _curNode.InnerText;
								}
							}
						}
						currentLanguage = i;
						return true;
					}
				}
			}
			// An unknown name leaves the current language as it was.
			return false;
		}

		public string[] AvailableLanguages()
		{
			if(langList != null && langList.Length>0)
			{
				// With two translations found, the result has three entries and `mainLang` is
				// first.
				string[] s = new string[langList.Length + 1];
				s[0] = mainLang;
				for(int i=0; i<langList.Length; ++i)
				{
					s[i+1] = langList[i].language;
				}
				return s;
			}
			string[] s1 = new string[1];
			s1[0] = mainLang;
			return s1;
		}
	}
}
