/*
 * Saves and loads text, or JsonUtility-serialized objects, as files scrambled by Encrypt and
 * restored by Decrypt. Each byte is XORed with one byte of a running hash fed by the plaintext,
 * then with the repeating UTF-8 key, so the output is as long as the UTF-8 input. Save and Load
 * return null on success and the caught exception on failure instead of throwing.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;


namespace Beltelio
{
	/// <summary>
	/// 弱暗号化
	/// </summary>
	public class WeakEncrypter
	{
		/// <summary>
		/// 保存 文字列ならSave(string)/クラスならSave(T)を使ってくれ
		/// </summary>  
		public static Exception Save(object obj, string key, string path)
		{
			try
			{
				string text = JsonUtility.ToJson(obj);
				var encrypted = Encrypt(text, key);
				File.WriteAllBytes(path, encrypted);
				return null;
			}
			catch (Exception e)
			{
				return e;
			}
		}


		public static Exception Save<T>(T obj, string key, string path)
		{
			// The cast to object selects the non-generic overload; without it, this call would
			// bind to Save<T> itself.
			return Save((object)obj, key, path);
		}


		public static Exception Load<T>(string key, string path, out T objOut)
		{
			try
			{
				var encrypted = File.ReadAllBytes(path);
				var decrypted = Decrypt(encrypted, key);
				objOut = JsonUtility.FromJson<T>(decrypted);
				return null;
			}
			catch (Exception e)
			{
				objOut = default(T);
				return e;
			}
		}


		public static Exception Save(string text, string key, string path)
		{
			try
			{
				var encrypted = Encrypt(text, key);
				File.WriteAllBytes(path, encrypted);
				return null;
			}
			catch (Exception e)
			{
				return e;
			}
		}


		public static Exception Load(string key, string path, out string textOut)
		{
			try
			{
				var encrypted = File.ReadAllBytes(path);
				var decrypted = Decrypt(encrypted, key);
				textOut = decrypted;
				return null;
			}
			catch (Exception e)
			{
				textOut = null;
				return e;
			}
		}


		public static byte[] Encrypt(string text, string key)
		{
			// 文字列をbyte配列へ
			var encoding = new System.Text.UTF8Encoding(false);
			var bytes = encoding.GetBytes(text);
			var encrypted = new byte[bytes.Length];

			// hash生成
			uint hash = 2166136261u;
			for (int i = 0; i < bytes.Length; ++i)
			{
				// Uses the hash's lowest byte when i % 4 is 0, up to its highest when i % 4 is 3.
				// The hash is then updated with the plaintext byte, so each later byte depends on
				// all earlier ones.
				encrypted[i] = (byte)(bytes[i] ^ (byte)(hash >> ((i % 4) * 8)));
				hash = UpdateHash(hash, bytes[i]);
			}

			// keyで暗号化
			var keyBytes = System.Text.Encoding.UTF8.GetBytes(key);
			for (int i = 0; i < encrypted.Length; ++i)
			{
				encrypted[i] ^= keyBytes[i % keyBytes.Length];
			}

			// 暗号化バイト列を返す
			return encrypted;
		}


		private static uint UpdateHash(uint prev, byte newByte)
		{
			// unchecked lets the multiply and shift wrap modulo 2^32 instead of throwing under
			// checked arithmetic.
			unchecked
			{
				// 都度130倍し、新データで確定衝突回避しつつ、
				// 暗号化をハッシュが読めない程度の難易度にup
				return (prev * 130) ^ (prev << 9) ^ (uint)(newByte << 3);
			}
		}


		public static string Decrypt(byte[] encrypted, string key)
		{
			// keyで復号化
			var keyBytes = new System.Text.UTF8Encoding().GetBytes(key);
			var bytes = new byte[encrypted.Length];

			// hash生成
			uint hash = 2166136261u;

			int i = 0;
			for (i = 0; i < encrypted.Length; ++i)
			{
				var k = keyBytes[i % keyBytes.Length];
				// Undoes the key XOR and the hash XOR together. The hash must be updated with the
				// recovered plaintext byte, as in Encrypt, or every following byte comes out
				// wrong.
				bytes[i] = (byte)(encrypted[i] ^ k ^ (byte)(hash >> ((i % 4) * 8)));
				hash = UpdateHash(hash, bytes[i]);
			}

			// byte配列を文字列に
			var encoding = new UTF8Encoding(false);
			var text = encoding.GetString(bytes);
			return text;
		}
	}
}
