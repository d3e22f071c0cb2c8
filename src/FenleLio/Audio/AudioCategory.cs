/*
 * Scene component that holds one list of basic sound entries and one list of full sound entries.
 */
using System.Collections.Generic;

using UnityEngine;

namespace FenleLio.Audio
{
	public class AudioCategory : MonoBehaviour
	{
		public List<AudioDataBasic>	dataBasic;
		public List<AudioData>		data;
	}
}
