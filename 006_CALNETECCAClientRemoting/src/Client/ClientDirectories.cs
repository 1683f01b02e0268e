/*
 * Works out the client's folder layout on disk and creates the folders it needs. All paths hang
 * off CALNETECROOT, which in turn may depend on ClientLoginBinDirectory, so each property is
 * recomputed on every read. Because of this, setting UseLocalApplicationFolder or
 * StartDirectoryHintPath changes every later result, including CheckDirectories. CheckDirectories
 * creates the root, client, login and, unless IsClientLight is set, the agent and login hook
 * folders.
 */
using System;
using System.IO;
using System.Reflection;
using CALNETEC.Common;

namespace CALNETEC.CAClient.Remoting.Client
{
	public class ClientDirectories 
	{
		/// <summary>
		/// Read by CALNETECROOT only when the CALNETECCLIENTROOT environment variable is unset or
		/// empty.
		/// </summary>
		private bool _useLocalApplicationFolder = false;
		private bool _clientLight = false;
		/// <summary>
		/// Used as the start path only when Assembly.GetEntryAssembly returns null; otherwise the
		/// entry assembly location replaces it.
		/// </summary>
		private string _startDirectoryHintPath = "";

		public ClientDirectories()
		{
		}

		/// <summary>
		/// The root is checked first because every other path is built from it. Agent and login
		/// hook folders are skipped when IsClientLight is true.
		/// </summary>
		public void CheckDirectories()
		{
			CheckDirectory(CALNETECROOT);
			CheckDirectory(ClientClientBinDirectory);
			if (!IsClientLight)
			{
				// The agent uses the same architecture as the operating system, so we need to use the OSArchitecture!
				ProcessorArchitecture osArchitecture = ArchitectureHelper.GetOSArchitecture();

                // The x86 agent folder is created for X86, Amd64 and IA64 processes. Any other
                // process architecture creates no agent folder at all.
                ProcessorArchitecture processArchitecture = ArchitectureHelper.GetRunningArchitecture();

				// install x86 agent on x64 and ia64 system, too
                switch (processArchitecture)
                {
                    case ProcessorArchitecture.X86:
                    case ProcessorArchitecture.Amd64:
                    case ProcessorArchitecture.IA64:
                    {
                        CheckDirectory(AgentDirectoryX86);
                        break;
                    }
                }
               
                // The amd64 folder also needs an Amd64 OS. For example, a 32-bit process on 64-bit
                // Windows gets both x86 and amd64 folders.
                if (processArchitecture == ProcessorArchitecture.X86 || processArchitecture == ProcessorArchitecture.Amd64)
                {
                    if (osArchitecture == ProcessorArchitecture.Amd64)
                    {
                        CheckDirectory(AgentDirectoryX64);
                    }
                } 

				// The ia64 folder likewise needs an IA64 OS and an X86 or IA64 process.
				if (processArchitecture == ProcessorArchitecture.X86 || processArchitecture == ProcessorArchitecture.IA64)
                {
                    if (osArchitecture == ProcessorArchitecture.IA64)
                    {
                        CheckDirectory(AgentDirectoryIA64);
                    }
                } 
			}
			CheckDirectory(ClientLoginBinDirectory);
			if(!IsClientLight)
			{
				CheckDirectory(LoginHookDirectory);
				CheckDirectory(LoginHookPoolDirectory);
			}
		}

		#region CALNETECROOT
		/// <summary>
		/// The first match wins: a non-empty CALNETECCLIENTROOT environment variable, then
		/// LocalApplicationData\CALNETEC, then a path derived from the login bin folder.
		/// </summary>
		public string CALNETECROOT
		{
			get
			{
				string result = "";
				// from environment variable
				string calnetecFromEnvironment = System.Environment.GetEnvironmentVariable("CALNETECCLIENTROOT");
				if ((calnetecFromEnvironment != null)&&(calnetecFromEnvironment != String.Empty))
				{
					result = calnetecFromEnvironment;
				}
				else if (UseLocalApplicationFolder)
				{
                    result = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.LocalApplicationData), "CALNETEC");
				}
				else
				{
					// The suffix test is case-insensitive and only matches a backslash. For
					// example, C:\Apps\CALNETEC\Login\bin gives C:\Apps\CALNETEC; any other folder
					// is taken as the root itself.
					if(ClientLoginBinDirectory.ToUpper().EndsWith("LOGIN\\BIN"))
						result = Path.GetDirectoryName(Path.GetDirectoryName(ClientLoginBinDirectory));
					else
						result = ClientLoginBinDirectory;
				}
				return result;
			}
		}
		#endregion

		#region Client Login bin
		/// <summary>
		/// Gives the folder part of the entry assembly's file path, or of StartDirectoryHintPath
		/// when there is no entry assembly.
		/// </summary>
		public string ClientLoginBinDirectory
		{
			get
			{
				string result = _startDirectoryHintPath;
				{
					Assembly exeAssembly = Assembly.GetEntryAssembly();
					if (exeAssembly != null)
					{
						result = exeAssembly.Location;
					}	
				}
				return Path.GetDirectoryName(result);
			}
		}
		/// <summary>
		/// Strips a trailing Login\bin down to its Login folder, using the same case-insensitive
		/// test as CALNETECROOT.
		/// </summary>
		public string ClientLoginDirectory
		{
			get
			{
				string result = this.ClientLoginBinDirectory;
				if(result.ToUpper().EndsWith("LOGIN\\BIN"))
				{
					return System.IO.Path.GetDirectoryName(result);
				}
				return result;
			}
		}

		#endregion

		#region  Login Hook
		public string LoginHookDirectory
		{
			get
			{
				return System.IO.Path.Combine(this.CALNETECROOT, "LoginHook");
			}
		}
		public string LoginHookPoolDirectory
		{
			get
			{
				return System.IO.Path.Combine(this.LoginHookDirectory, "Pool");
			}
		}
		#endregion

		#region Client Client bin
		/// <summary>
		/// Private; it exists only to build ClientClientBinDirectory.
		/// </summary>
		private string ClientClientDirectory
		{
			get
			{
				return System.IO.Path.Combine(this.CALNETECROOT, "Client");
			}
		}
		public string ClientClientBinDirectory
		{
			get
			{
				return System.IO.Path.Combine(this.ClientClientDirectory, "bin");
			}
		}
		#endregion
	
		#region Agent bins
		/// <summary>
		/// Parent of the x86, amd64 and ia64 agent folders.
		/// </summary>
		public string AgentRootDirectory
		{
			get
			{
				return System.IO.Path.Combine(this.CALNETECROOT, "Agents");
			}
		}
		public string AgentDirectoryX86
		{
			get
			{
				return Path.Combine(this.AgentRootDirectory, "x86");
			}
		}
		public string AgentDirectoryX64
		{
			get
			{
				return Path.Combine(this.AgentRootDirectory, "amd64");
			}
		}
		public string AgentDirectoryIA64
		{
			get
			{
				return Path.Combine(this.AgentRootDirectory, "ia64");
			}
		}
		/// <summary>
		/// An unlisted architecture falls back to the OS architecture, and then to x86 if the OS
		/// architecture is not one of the three either. The recursive call goes at most one level
		/// deep, since it only passes IA64, Amd64 or X86.
		/// </summary>
		public string GetAgentDirectory(ProcessorArchitecture yArchitecture)
		{
			switch (yArchitecture)
			{
				case ProcessorArchitecture.IA64:
					return AgentDirectoryIA64;
				case ProcessorArchitecture.Amd64:
					return AgentDirectoryX64;
				case ProcessorArchitecture.X86:
					return AgentDirectoryX86;
				default:
				{
					ProcessorArchitecture osArchitecture = ArchitectureHelper.GetOSArchitecture();
					switch (osArchitecture)
					{
						case ProcessorArchitecture.IA64:
						case ProcessorArchitecture.Amd64:
						case ProcessorArchitecture.X86:
							return GetAgentDirectory(osArchitecture);
						default:
							return AgentDirectoryX86;
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Public so callers can create other folders the same way CheckDirectories does.
		/// </summary>
		public void CheckDirectory(string yDirectory)
		{	
			DirectoryHelper.EnsureDirectoryExists(yDirectory);
		}

		public bool UseLocalApplicationFolder
		{
			get
			{
				return _useLocalApplicationFolder;
			}
			set
			{
				_useLocalApplicationFolder = value;
			}
		}


		public string StartDirectoryHintPath
		{
			get
			{
				return _startDirectoryHintPath;
			}
			set
			{
				_startDirectoryHintPath = value;
			}
		}

		public bool IsClientLight
		{
			get
			{
				return _clientLight;
			}
			set
			{
				_clientLight = value ;
			}
		}
	}
}
