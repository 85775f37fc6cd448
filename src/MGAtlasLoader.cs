using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Sprite sheets: each sheet's frame list (Resources/&lt;folder&gt;&lt;sheet&gt;.txt, one frame a line:
/// "name width height frames") and one material per sheet, looked up by frame name.
/// </summary>
public class MGAtlasLoader
{
	class Frame
	{
		public string sheet;
		public float width, height;
		public int frames;
	}

	static Dictionary<string, Frame> _frames = new Dictionary<string, Frame>();
	static Dictionary<string, Material> _materials = new Dictionary<string, Material>();
	static Material _fallbackMaterial;

	// Starts the framework's sprite registry afresh.
	public MGAtlasLoader()
	{
		_frames.Clear();
		_materials.Clear();
		_fallbackMaterial = null;
	}

	public static void loadSheet(string folder, string sheetName, Shader shader = null)
	{
		TextAsset list = Resources.Load(folder + sheetName) as TextAsset;
		if (list == null)
		{
			Debug.LogError("MGAtlasLoader: no frame list for " + folder + sheetName);
			return;
		}
		Material mat = new Material(shader != null ? shader : Shader.Find("Unlit/Transparent"));
		mat.name = sheetName;
		_materials[sheetName] = mat;
		foreach (string line in list.text.Split('\n'))
		{
			string[] parts = line.Trim().Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length < 4) continue;
			Frame f = new Frame();
			f.sheet = sheetName;
			f.width = float.Parse(parts[1], CultureInfo.InvariantCulture);
			f.height = float.Parse(parts[2], CultureInfo.InvariantCulture);
			f.frames = int.Parse(parts[3], CultureInfo.InvariantCulture);
			_frames[parts[0]] = f;
		}
	}

	static Frame getFrame(string spriteName)
	{
		Frame f;
		return _frames.TryGetValue(spriteName, out f) ? f : null;
	}

	public static Material getMaterial(string spriteName)
	{
		Frame f = getFrame(spriteName);
		if (f != null) return _materials[f.sheet];
		if (_fallbackMaterial == null) _fallbackMaterial = new Material(Shader.Find("Unlit/Transparent"));
		return _fallbackMaterial;
	}

	// Gives obj the sprite's name, size and frame count (64x64 and an error for an unknown name).
	public static void applyFrame(MGBaseObject obj, string spriteName)
	{
		obj.spriteName = spriteName;
		Frame f = getFrame(spriteName);
		if (f == null)
		{
			Debug.LogError("MGAtlasLoader: unknown sprite " + spriteName);
			obj.baseW = obj.baseH = 64;
			obj.numFrames = 1;
			return;
		}
		obj.baseW = f.width;
		obj.baseH = f.height;
		obj.numFrames = f.frames;
	}
}
