// Stand-in for Catlike Coding's Text Box (CCText, CCFont, CCTextModifier): only what the game calls.
// The text is laid out on one line a row; UpdateText builds the MeshFilter's mesh so that its vertices span the text's width.
using System.Collections.Generic;
using UnityEngine;

public class CCFont : Object
{
	public Char[] asciiChars = new Char[0];
	public Char[] otherChars = new Char[0];

	public class Char
	{
		public int id;
		public float xAdvance;
	}

	public float Advance(char c)
	{
		foreach(Char ch in asciiChars)
			if(ch.id == c)
				return ch.xAdvance;
		foreach(Char ch in otherChars)
			if(ch.id == c)
				return ch.xAdvance;
		return 0f;
	}
}

public class CCTextModifier : Object
{
}

public class CCText : MonoBehaviour
{
	private string text = string.Empty;

	public CCFont Font;
	public float Width;
	public CCTextModifier Modifier;

	public string Text
	{
		get { return text; }
		set
		{
			text = value;
			UpdateText();
		}
	}

	public void UpdateText()
	{
		List<Vector3> vertices = new List<Vector3>();
		string[] lines = (text ?? string.Empty).Split('\n');
		for(int i = 0; i < lines.Length; i++)
		{
			float x = 0f;
			foreach(char c in lines[i])
			{
				float advance = Font ? Font.Advance(c) : 0f;
				vertices.Add(new Vector3(x, -i, 0f));
				vertices.Add(new Vector3(x + advance, -i - 1, 0f));
				x += advance;
			}
		}
		GetComponent<MeshFilter>().mesh.vertices = vertices.ToArray();
	}
}
