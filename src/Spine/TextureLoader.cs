/*
 * Loads a texture for an atlas page from a path, and unloads a texture passed as an object.
 */
namespace Spine {
	using System;

	public interface TextureLoader {
		void Load (AtlasPage page, string path);

		void Unload (Object texture);
	}
}
