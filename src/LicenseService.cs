/*
 * Decides whether the program is licensed by reading key.txt from the startup folder, decrypting
 * its Base64 text with an RSA key from a machine-level key container, and comparing the result to
 * the serial number of the C: volume. The check runs at construction and again on each
 * CheckLicense call, updating Licensed and Key.
 */
using System;
using System.ComponentModel.Design;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;

using System.Windows.Forms;

using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;

namespace StampaDesigner
{
	internal class LicenseService
	{
		bool licensed = false;
		/// <summary>
		/// Holds the text from the last read of key.txt; it is left unchanged when the file is
		/// missing.
		/// </summary>
		String keyContent = null;
		String publicKey = "<RSAKeyValue><Modulus>vpzzwvgnLZW8Uz/tkB2ohqs4kuhCiBJwfTjWqyNOoCTBuxx9FLD0GJwxJ4EWfc8DgglklbDNNmAW2FVwPzE+p6Ob5T9wILffViynVo81RX/Grw9r1eogYIQVxdzlP/uIg5fytcMUPAvL0xII4AaqsqeEQVD3V/rXhqAE7mmjqxYpyRja0rKJitkbvcCK/lEDiT8KgzOPTJuBEfFpnmwAM3eVLCVMnaPTWqGnwOnD69xqAo6DoeKlTruMZ3Nx9GyI34nz9neKXD0lM/EwSb9b1B8WrJco5orqf71fATPZaptkDpCwG13QfCiQKbwroOp77jAO8ua75erkjgRWJuOetQ==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

		public LicenseService() 
		{
			this.Process();
		}

		public bool Licensed
		{
			get
			{
				return this.licensed;
			}
		}

		public String Key
		{
			get
			{
				return this.keyContent;
			}
		}

		public String PublicKey
		{
			get
			{
				return this.publicKey;
			}
		}

		public bool CheckLicense()
		{
			this.Process();
			
			return this.licensed;
		}

		private void Process()
		{
			string keyPath = Application.StartupPath + Path.DirectorySeparatorChar + "key.txt";
			if(File.Exists(keyPath))
			{
				try
				{
					FileStream file = File.OpenRead(keyPath);

					byte[] fileContent = new byte[file.Length];

					file.Read(fileContent, 0, fileContent.Length);

					file.Close();

					this.keyContent = Encoding.ASCII.GetString(fileContent);

					string privateKeyPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + "\\Microsoft\\Crypto\\RSA\\MachineKeys";
					System.Security.Permissions.FileIOPermission FIP = new System.Security.Permissions.FileIOPermission(System.Security.Permissions.PermissionState.None);
					FIP.AddPathList(System.Security.Permissions.FileIOPermissionAccess.Read | System.Security.Permissions.FileIOPermissionAccess.Write, privateKeyPath);

					CspParameters cspParams = new CspParameters();  
					cspParams.KeyContainerName = "Stampa User";   
					// UseMachineKeyStore opens the named container in the machine store rather
					// than the current user's profile, so all users share one key.
					cspParams.Flags = CspProviderFlags.UseMachineKeyStore;
					RSACryptoServiceProvider rsaPublic = new RSACryptoServiceProvider(cspParams);

					// Passing false selects PKCS#1 v1.5 padding; bad Base64 or a failed decryption
					// throws into the catch, leaving licensed false.
					string key = Encoding.ASCII.GetString(rsaPublic.Decrypt(Convert.FromBase64String(keyContent), false));
					
					// The decrypted text must equal the volume serial in decimal, so serial
					// 0x1234ABCD must decrypt to "305441741".
					licensed = (key == this.GetIdentification());
				}
				catch(Exception )
				{
					licensed = false;
				}
			} 
			else
			{
				licensed = false;
			}
		}

		[DllImport("kernel32.dll")]
		private static extern bool GetVolumeInformation(
			string lpRootPathName,
			StringBuilder pVolumeNameBuffer,
			int nVolumeNameSize,
			out uint lpVolumeSerialNumber,
			out uint lpMaximumComponentLength,
			out uint lpFileSystemFlags,
			StringBuilder lpFileSystemNameBuffer,
			int nFileSystemNameSize);

		/// <summary>
		/// Returns the C: volume serial number as unsigned decimal text, which Process compares
		/// with the decrypted key.
		/// </summary>
		internal String GetIdentification()
		{
			StringBuilder label = new StringBuilder(256);
			StringBuilder fileSystemName = new StringBuilder(256);
			uint serialNumber;
			uint maxFileNameLen;
			uint flags;

			GetVolumeInformation(@"c:\", label, label.Capacity, out serialNumber, out maxFileNameLen, out flags, fileSystemName, fileSystemName.Capacity);

			return serialNumber.ToString();
		}
	}
}
