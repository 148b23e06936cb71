/*
 * Walks an XML string tag by tag without full parsing. Each Read finds the next bracket pair,
 * stores the text inside it as tagName, and marks closing tags while stripping their slash. For
 * opening tags it also captures the trimmed text up to the next '<' as content. The index persists
 * between calls, so repeated Read calls advance through the string in order.
 */
using UnityEngine;

public class TinyXmlReader
{
	private string xmlString = string.Empty;
	
	public bool isOpeningTag = false;
	public string tagName = string.Empty;
	public string content = string.Empty;
	
	private int idx = 0;

	public TinyXmlReader(string newXmlString)
	{
		this.xmlString = newXmlString;
	}

	public bool Read()
	{
		// Read returns false once no further '<' is found.
		this.idx = this.xmlString.IndexOf("<", this.idx);

		if (this.idx == -1)
		{
			return false;
		}
		
		this.idx++;
		
		int endIndex = this.xmlString.IndexOf(">", this.idx);
		
		if (endIndex == -1)
		{
			return false;
		}
		
		// Any attributes stay inside tagName as part of the bracket text.
		this.tagName = this.xmlString.Substring(this.idx, (endIndex - this.idx));
		this.idx = endIndex;
		
		if (this.tagName.StartsWith("/"))
		{
			this.isOpeningTag = false;
			
			this.tagName = this.tagName.Remove(0,1);
		}
		else
		{
			this.isOpeningTag = true;
		}
		
		if (isOpeningTag == true)
		{
			// If no later '<' exists, false is returned even though a tag was read.
			int startIndex = this.xmlString.IndexOf("<", this.idx);	
			
			if (startIndex == -1)
			{
				return false;
			}
			
			// For example, in "<a> x </a>" the content becomes "x".
			this.content = this.xmlString.Substring(this.idx + 1, startIndex - this.idx - 1);
			
			this.content = this.content.Trim();
		}

		return true;
	}
	
	/// <summary>
	/// Returns false both at the end of input and when the closing tag named endingTag is read, so
	/// a loop can stop at the end of a section.
	/// </summary>
	public bool Read(string endingTag)
	{
		bool b = this.Read();
		
		if (this.tagName == endingTag && this.isOpeningTag == false)
		{
			b = false;
		}

		return b;
	}
}
