namespace DraroRo.PrivoRio
{
	internal class EncTools
	{
		internal EncTools()
		{
		}


		internal static string GetKey(string Key, int KeyLengthLimit)
		{
			// Returns exactly KeyLengthLimit characters, padding with '0' or truncating. Example:
			// "abc" with a limit of 5 gives "abc00".
			int KeyLength = Key.Length;
			
			if (KeyLength > KeyLengthLimit) 
			{
				Key = Key.Substring(0,KeyLengthLimit); // truncates the key key to the necessary length
			}
			
			if (KeyLength < KeyLengthLimit) 
			{
				for(int z = 0; z < (KeyLengthLimit - KeyLength); z ++)
				{
					Key += "0"; // makes sure the key length is long enough
				}

			}
			return(Key);
		}

	}
}
