/*
 * Encrypts and decrypts strings and byte arrays with the Blowfish 64-bit block cipher, kept in one
 * object whose P-array and four S-boxes are the state shared by every call. The constructor loads
 * fixed starting tables. SetPassword resets them, mixes in key bytes taken from the password and
 * expands them by repeated enciphering; it must succeed before the encrypt or decrypt methods will
 * run, and until then they return PasswordIsNotSet. Encrypt and EncryptBytes build a frame of a
 * 4-byte big-endian length, two OR check bytes, the data and zero padding up to a multiple of 8,
 * then encipher each 8-byte block in place with no chaining. Decrypt and DecryptBytes reverse
 * this, reject a frame whose first block gives an impossible length, and verify the check bytes.
 * EncryptStr and DecryptStr wrap the string path in lowercase hex.
 */
using System;
namespace BlowfishLibrary
{
/// <summary>
/// The BlowFish encryption system created by Bruce Schneier,
/// with a simple interface so that you may quickly begin using the system.
/// USE
/// First of all, create an instance of BlowFish:
///    BlowFish blowFish = new BlowFish();
/// Second, set a password that will be used for de/encrypting:
///    blowFish.SetPassword("foobar");
/// Third, if you want to encrypt a string use:
///    int success = blowFish.EncryptStr(ref unencrypted, ref encrypted);
/// or if you want to encrypt a byte array:
///    int success = blowFish.EncryptBytes(ref unencrypted, ref encrypted);
/// Fourth, if you want to decrypt a string use:
///    int success = blowFish.DecryptStr(ref encrypted, ref unencrypted);
/// or if you want to decrypt a byte array:
///    int success = blowFish.DecryptBytes(ref encrypted, ref unencrypted);
/// </summary>
    public class BlowFish
    {
        //Const and statics

        /// <summary> code for encryption success </summary>
        public const int EncOk = 1;
        /// <summary> code for decryption success </summary>
        public const int DecOk = 1;
        /// <summary> code for password setting success </summary>
        public const int PassOk = 1;
        /// <summary>code for wrong password </summary>
        public const int WrongPassword = -1;
        /// <summary> code for empty password </summary>
        public const int EmptyPassword = -2;
        /// <summary> code for empty input data </summary>
        public const int EmptyInputData = -3;
        /// <summary> code for not set password </summary>
        public const int PasswordIsNotSet = -4;
        /// <summary> code for bad input data or wrong pass </summary>
        public const int BadInputDataOrWrongPass = -5;
        /// <summary> code for wrong input data </summary>
        public const int WrongInputData = -6;

        /// <summary>
        /// Round count for Encipher and Decipher. P has N + 2 = 18 entries: one is XORed in per
        /// round and two are applied after the last round. The constructor's size of 18 and the 18
        /// values in InitP are written out literally and do not follow N, so changing N means
        /// changing them as well.
        /// </summary>
        private const int N = 16;

        //the parray

        private uint[] P;

        //the sbox

        private uint[,] S;

        /// <summary>
        /// Becomes true only at the end of a successful SetPassword. Each encrypt and decrypt
        /// method returns PasswordIsNotSet while it is false, because until then P and S hold only
        /// their unkeyed starting values.
        /// </summary>
        private bool passwSet;


        /// <summary> Class constructor </summary>
        public BlowFish()
        {
            // Eighteen 32-bit subkeys. Encipher uses indices 0 to 15 one per round and 16 and 17
            // in its closing step; Decipher reads them in the reverse order.
            P = new uint[18];
            // Four S-boxes of 256 entries each, indexed as [box, byte value], so that F can look
            // up one entry per box with a single byte.
            S = new uint[4, 256];
            // InitializeKey puts P and S into a defined starting state, but no key has been mixed
            // in yet, so the flag stays false until SetPassword runs.
            passwSet = false;
            InitializeKey();
        } //end constructor

        #region Cipher and helpfunctions
        // apply the F function
        private uint F(uint x)
        {
            // Splits x into four bytes: a is the most significant and d the least. ushort is wider
            // than needed, but each value is masked to 0 to 255, so it is always a valid S-box
            // column.
            ushort a, b, c;
            ushort d = (ushort) (x & 0xff);
            x >>= 8;
            c = (ushort) (x & 0xff);
            x >>= 8;
            b = (ushort) (x & 0xff);
            x >>= 8;
            a = (ushort) (x & 0xff);
            // Combines the four lookups as ((S[0,a] + S[1,b]) XOR S[2,c]) + S[3,d]. The additions
            // are uint arithmetic and wrap modulo 2^32 in C#'s default unchecked context. Example:
            // x = 0x01020304 gives a = 1, b = 2, c = 3, d = 4, so the lookups are S[0,1], S[1,2],
            // S[2,3] and S[3,4].
            uint y = S[0, a] + S[1, b];
            // The XOR sits between the two additions, so the order of these three steps matters.
            // Reordering them gives a different F, and data encrypted before the change would no
            // longer decrypt.
            y = y ^ S[2, c];
            y = y + S[3, d];
            return y;
        } //end

        /// <summary>
        /// Encrypting Strings.
        /// </summary>
        /// <param name="inStr">In string - string to encrypt</param>
        /// <param name="outStr">Out string - encrypted  string</param>
        /// <returns>EncOk.</returns>
        public int EncryptStr(ref string inStr, ref string outStr)
        {
            // Placeholder only. Encrypt allocates a new array and assigns it through the ref
            // parameter, so the size given here has no effect.
            byte[] enc = new byte[1];
            int success = Encrypt(ref inStr, ref enc);
            // An error code from Encrypt (EmptyInputData or PasswordIsNotSet) is passed through
            // unchanged, and outStr keeps whatever value the caller supplied.
            if (success != BlowFish.EncOk) return success;
            // The encrypted length is always a multiple of 8, so the hex string built below always
            // has a multiple of 16 characters.
            int len = enc.Length;
            // Each cipher byte becomes exactly two lowercase hex digits, so the result has twice
            // as many characters as the encrypted array. DecryptStr depends on this fixed pairing.
            outStr = "";
            for (int i=0; i<len; i++)
            {
                string hex = System.Convert.ToString(enc[i], 16);
                // Convert.ToString(byte, 16) writes no leading zero, so the byte 0x0a comes back
                // as "a" and is padded to "0a" here. Without the padding the digit pairs would
                // fall out of step when DecryptStr reads them back.
                if (hex.Length < 2) hex = "0" + hex;
                outStr += hex;
            }
            return BlowFish.EncOk;
        } //end EncryptStr

        /// <summary>
        /// Decrypting Strings.
        /// </summary>
        /// <param name="inStr">In string - encrypted string</param>
        /// <param name="outStr">Out string - string after decrypting</param>
        /// <returns></returns>
        public int DecryptStr(ref string inStr, ref string outStr)
        {
            //convert the hex input string to a byte array
            byte[] enc;
            // Two hex digits make one byte, so a string of odd length cannot be decoded. This is
            // rejected before anything is allocated, and outStr is left unchanged.
            if (inStr.Length % 2 != 0)
            {
                return BlowFish.WrongInputData;
            }
            // Example: the 32-character output of EncryptStr for "abc" gives inByteLen = 16, two
            // cipher blocks.
            int inByteLen = inStr.Length/2;
            enc = new byte[inByteLen];
            int i, j;
            j = 0;
            // i moves through the string two characters at a time and j counts output bytes, so j
            // ends equal to inByteLen.
            for (i=0; i<inStr.Length; i+=2)
            {
                // The pair is taken in string order, so the first character is the high nibble.
                // This matches EncryptStr, which writes the high digit first.
                string hex = inStr[i].ToString() + inStr[i+1].ToString();
                try
                {
                    // Convert.ToByte with base 16 throws on any character outside 0-9, a-f and
                    // A-F, and the catch turns that into WrongInputData at the first bad pair.
                    // Uppercase digits are accepted as well.
                    enc[j] = System.Convert.ToByte(hex, 16);
                }
                catch (Exception)
                {
                    //not a hex digit pair
                    return BlowFish.WrongInputData;
                }
                j++;
            }
            // Decrypt overwrites enc in place and sets outStr. enc is a local array here, so the
            // caller's hex string is untouched, and every status from Decrypt is returned as it
            // is.
            int success = Decrypt(ref enc, ref outStr);
            return success;
        } //end DecryptStr

        /// <summary>
        /// The Encrypt method encrypts a string.
        /// First byte  [0] - [3] contains the length of the data array. (uint)
        ///
        /// </summary>
        /// <param name="str">Data to encrypt.</param>
        /// <param name="encr">data encrypted.</param>
        /// <returns>EncOk if encryption succeed, or; EmptyInputData - if there is no data to encrypt</returns>
        public int Encrypt(ref string str, ref byte[] encr)
        {
            // Empty input is rejected before the password check, so an empty string returns
            // EmptyInputData even when no password is set. A null string throws on Length instead
            // of returning a code.
            if (str.Length == 0)
            {
                //no data to encrypt
                return BlowFish.EmptyInputData;
            }
            if (!passwSet)
            {
                return BlowFish.PasswordIsNotSet;
            }
            int i;

            //Calculate the length of the data array
            uint len = (uint)(str.Length * 2);

            //Init the length of the data array with overhead to be secure
            //#01 first 4 bytes - original length
            //#02 2 bytes for control sum
            //#03 tail
            uint dataByteI = len + 6;

            //The array length must be multiply with 8, so try adjusting this if needed
            uint rest = dataByteI % 8;
            // len counts bytes, two per UTF-16 char, and the 6 header bytes are added before
            // rounding up to the 8-byte block size. Example: "abc" gives len = 6 and 6 + 6 = 12,
            // so rest = 4, 4 zero bytes are added, and the frame is 16 bytes (two blocks). "a"
            // gives 2 + 6 = 8 and needs no padding.
            if (rest != 0)
            {
                // Padding adds 0 to 7 bytes, so the frame length always lies between len + 6 and
                // len + 13. Decrypt's length test relies on exactly this range.
                dataByteI += 8 - rest;
            }

            //allocate data for the encrypted outData array
            encr = new byte[dataByteI];

            //set the matrix lengt
            encr[0] = (byte)((len >> 24));
            // The byte count is stored big-endian in bytes 0 to 3. Each (len << k) >> 24 keeps a
            // single byte: bits 24 to 31 were written just before, and these three lines write
            // bits 16 to 23, then 8 to 15, then 0 to 7. For len = 6 the header is 00 00 00 06.
            encr[1] = (byte)(((len << 8) >> 24));
            encr[2] = (byte)(((len << 16) >> 24));
            encr[3] = (byte)(((len << 24) >> 24));

            //set control sum to zero
            encr[4] = 0;
            encr[5] = 0;

            // Bytes 4 and 5 must start at zero because the copy loop ORs every char's high byte
            // into byte 4 and every low byte into byte 5. The freshly allocated array is already
            // zero-filled, and these writes keep that starting value explicit.
            i = 0;

            //load the string into the outData array
            while (i < str.Length)
            {
                char ch = str[i];
                // Each char is stored big-endian as two bytes at offsets 6 + 2i and 7 + 2i, so 'A'
                // (0x0041) is written as 00 then 41.
                encr[6 + (i * 2)] = (byte)((ch >> 8) & 0xff);
                // Byte 4 collects the OR of every high byte and byte 5 the OR of every low byte.
                // For "AB" the high bytes are 00 and 00, and the low bytes 41 and 42 give 0x43.
                // Decrypt rebuilds the same two ORs and compares them with these stored bytes.
                encr[4] = (byte)(encr[4] | encr[6 + (i * 2)]);
                // ch is promoted to int, so shifting left and then right by 8 returns it
                // unchanged. The byte cast then keeps only its low 8 bits.
                encr[6 + (i * 2) + 1] = (byte)((ch << 8) >> 8);
                encr[5] = (byte)(encr[5] | encr[6 + (i * 2) + 1]);
                i++;
            }

            uint xl;
            uint xr;

            // Each pass packs 8 bytes into two 32-bit halves, enciphers them with the current P
            // and S, and writes the result back over the same 8 bytes. Blocks are processed
            // independently, so under one key two identical plaintext blocks give identical
            // ciphertext blocks.
            i=0;
            //Encode the arrays
            while ( i<(dataByteI/8)) //uses 8 bytes per cycle
            {
                // xl takes bytes 0 to 3 of the block and xr bytes 4 to 7, each most significant
                // first. Decrypt packs and unpacks in the same order, so the byte order agrees on
                // both sides.
                xl = (uint) encr[i*8] << 24;
                xl = xl | ((uint)encr[i*8+1] << 16);
                xl = xl | ((uint)encr[i*8+2] << 8);
                xl = xl | encr[i*8+3];

                xr = (uint)encr[i*8+4] << 24;
                xr = xr | ((uint)encr[i*8+5] << 16);
                xr = xr | ((uint)encr[i*8+6] << 8);
                xr = xr | encr[i*8+7];

                // Only the two locals change here. The block in encr is overwritten by the eight
                // writes that follow.
                Encipher(ref xl, ref xr);

                // Unpacks xl and then xr into the block with the same big-endian shifts used for
                // the length header.
                encr[i*8  ] = (byte)((xl >> 24)             );
                encr[i*8+1] = (byte)(((xl << 8) >> 24)      );
                encr[i*8+2] = (byte)(((xl << 16) >> 24)     );
                encr[i*8+3] = (byte)(((xl << 24) >> 24)     );
                encr[i*8+4] = (byte)((xr >> 24)             );
                encr[i*8+5] = (byte)(((xr << 8) >> 24)      );
                encr[i*8+6] = (byte)(((xr << 16) >> 24)     );
                encr[i*8+7] = (byte)(((xr << 24) >> 24)     );
                i++;
            }

            // encr now holds only ciphertext. The length header and check bytes are enciphered in
            // the first block together with the first two data bytes.
            return BlowFish.EncOk;
        } //end Encrypt

        /// <summary>
        /// The Encrypt method encrypts a ref byte[] array of bytes.
        /// First byte  [0] - [3] contains the length of the data array. (uint)
        /// This function provides maximal speed for the encrypting/decrypting
        /// algorithms since it is based upon direct manipulation of the input
        /// bytes. The array length is adjusted to be multiply with 8 exactly.
        /// </summary>
        /// <param name="flat">data to encrypt.</param>
        /// <param name="encr">data encrypted.</param>
        /// <returns>EncOk if encryption succeed, or; EmptyInputData - if there is no data to encrypt</returns>
        public int EncryptBytes(ref byte[] flat, ref byte[] encr)
        {
            // As in Encrypt, an empty array returns EmptyInputData before the password is checked,
            // and a null array throws.
            if (flat.Length == 0)
            {
                //no data to encrypt
                return BlowFish.EmptyInputData;
            }
            if (!passwSet)
            {
                return BlowFish.PasswordIsNotSet;
            }
            int i;

            //Calculate the length of the data array
            uint len = (uint)(flat.Length);

            //Init the length of the data array with overhead to be secure
            //#01 first 4 bytes - original length
            //#02 2 bytes for control sum
            //#03 tail
            uint dataByteI = len + 6;

            //The array len must be multiply with 8, so try adjusting this if needed
            uint rest = dataByteI % 8;
            // len here is the raw byte count and is not doubled. Example: 5 input bytes give 5 + 6
            // = 11, so rest = 3, 5 zero bytes are added, and the frame is 16 bytes.
            if (rest != 0)
            {
                dataByteI += 8 - rest;
            }

            //allocate data for the encrypted outData array
            encr = new byte[dataByteI];

            //set the matrix lengt
            encr[0] = (byte)((len >> 24));
            // Uses the same big-endian 4-byte length header as Encrypt, so frames from both
            // methods share one layout and either decrypt method can read them.
            encr[1] = (byte)(((len << 8) >> 24));
            encr[2] = (byte)(((len << 16) >> 24));
            encr[3] = (byte)(((len << 24) >> 24));

            //set control sum to zero
            encr[4] = 0;
            encr[5] = 0;

            // Whole pairs are copied first, flat.Length / 2 of them. Bytes at even input indices
            // are ORed into byte 4 and odd ones into byte 5, the same split as Encrypt's high and
            // low bytes.
            i = 0;

           //copy the input bytes into the outData array
            while (i < flat.Length/2)
            {
                // Input index 2i goes to frame offset 6 + 2i, so the data begins right after the
                // six header bytes with no gap.
                encr[6 + (i * 2)] = flat[i * 2];
                encr[4] = (byte)(encr[4] | encr[6 + (i * 2)]);
                encr[6 + (i * 2) + 1] = flat[i * 2 + 1];
                encr[5] = (byte)(encr[5] | encr[6 + (i * 2) + 1]);
                i++;
            }
            //an odd last byte counts in the first control byte, like every byte at an even index
            if (flat.Length % 2 == 1)
            {
                // For an odd count n, the last byte is at input index n - 1 and goes to frame
                // offset 6 + (n - 1) = 5 + n. Example: n = 5 puts flat[4] at offset 10, and
                // DecryptBytes reads it back from that same offset.
                encr[5 + flat.Length] = flat[flat.Length - 1];
                encr[4] = (byte)(encr[4] | encr[5 + flat.Length]);
            }

            uint xl;
            uint xr;

            // Uses the same in-place block loop as Encrypt. The 16-byte frame from 5 input bytes
            // is enciphered as two 8-byte blocks.
            i=0;
           //Encode the arrays
            while ( i<(dataByteI/8)) //uses 8 bytes per cycle
            {
                xl = (uint) encr[i*8] << 24;
                xl = xl | ((uint)encr[i*8+1] << 16);
                xl = xl | ((uint)encr[i*8+2] << 8);
                xl = xl | encr[i*8+3];

                xr = (uint)encr[i*8+4] << 24;
                xr = xr | ((uint)encr[i*8+5] << 16);
                xr = xr | ((uint)encr[i*8+6] << 8);
                xr = xr | encr[i*8+7];

                Encipher(ref xl, ref xr);

                encr[i*8  ] = (byte)((xl >> 24)             );
                encr[i*8+1] = (byte)(((xl << 8) >> 24)      );
                encr[i*8+2] = (byte)(((xl << 16) >> 24)     );
                encr[i*8+3] = (byte)(((xl << 24) >> 24)     );
                encr[i*8+4] = (byte)((xr >> 24)             );
                encr[i*8+5] = (byte)(((xr << 8) >> 24)      );
                encr[i*8+6] = (byte)(((xr << 16) >> 24)     );
                encr[i*8+7] = (byte)(((xr << 24) >> 24)     );
                i++;
            }
                // encr is a new array. flat is only read, so the caller's input keeps its
                // contents.
                return BlowFish.EncOk;
        } //end EncryptBytes

        /// <summary> The Decrypt method created decrypted strings from the encr byte[] array.</summary>
        /// <param name="encr">Encrypted data to decrypt.</param>
        /// <param name="str">Decrypted data.</param>
        /// <returns>DecOk if decryption succeed, or; WrongPassword - wrong password, or;
        /// PasswordIsNotSet or; BadInputDataOrWrongPass or; WrongInputData </returns>
        public int Decrypt(ref byte[] encr, ref string str)
        {
            // The password check comes first here, the reverse of Encrypt's order, so an object
            // without a key returns PasswordIsNotSet even for input that is too short.
            if (!passwSet)
            {
                    return BlowFish.PasswordIsNotSet;
            }
            // At least one full block is needed to read the length header, so shorter input
            // returns WrongInputData. A null array throws on GetLength.
            if (encr.GetLength(0) < 8)
            {
                //error - input data is to short
                return BlowFish.WrongInputData;
            }

            uint xl;
            uint xr;
            uint arrLen;
            int i;

            // For this one-dimensional array GetLength(0) equals Length. If the length is not a
            // multiple of 8, the block loop below skips the trailing bytes and leaves them as they
            // are.
            arrLen = (uint)encr.GetLength(0);

            /***********************************************
            ** First 4 bytes contains the length of the array
            ***********************************************/
            xl = (uint)encr[0] << 24;
            xl = xl | ((uint)encr[1] << 16);
            xl = xl | ((uint)encr[2] << 8);
            xl = xl | encr[3];

            xr = (uint)encr[4] << 24;
            xr = xr | ((uint)encr[5] << 16);
            xr = xr | ((uint)encr[6] << 8);
            xr = xr | encr[7];

            // The first block is deciphered into the locals only, so encr is still unchanged if
            // the length test fails. The block loop later deciphers that block again from the
            // original bytes.
            Decipher(ref xl, ref xr);
            //the first 4 bytes contains the original len of the array
            //check the len of the decr array

            if ((6 + xl > arrLen) || (13 + xl < arrLen))
            {
                // A frame built by Encrypt is between 6 + n and 13 + n bytes long for n data
                // bytes. A header length outside that range means the first block did not decipher
                // to a valid header, and this is reported as WrongPassword. Example: the 16 bytes
                // from "abc" give n = 6, and 12 ≤ 16 ≤ 19 passes.
                return BlowFish.WrongPassword;
            }

            // origStrBLen is the data byte count taken from the header. The copy loop halves it
            // because each char takes two bytes.
            uint origStrBLen = xl;

            // Deciphers every whole block back into encr itself. After this loop the caller's
            // array holds the plaintext frame, header included, whether or not the check below
            // passes.
            i=0;
            //Decode the arrays
            while ( i<(arrLen/8))
            {
                xl = (uint) encr[i*8] << 24;
                xl = xl | ((uint)encr[i*8+1] << 16);
                xl = xl | ((uint)encr[i*8+2] << 8);
                xl = xl | encr[i*8+3];

                xr = (uint)encr[i*8+4] << 24;
                xr = xr | ((uint)encr[i*8+5] << 16);
                xr = xr | ((uint)encr[i*8+6] << 8);
                xr = xr | encr[i*8+7];

                // Decipher inverts Encipher only for the same P and S, so the password must match
                // the one set when the data was encrypted.
                Decipher(ref xl, ref xr);

                // Writes each block back with the same big-endian unpacking Encrypt used, which
                // puts the header bytes back at offsets 0 to 5.
                encr[i*8  ] = (byte)((xl >> 24)             );
                encr[i*8+1] = (byte)(((xl << 8) >> 24)      );
                encr[i*8+2] = (byte)(((xl << 16) >> 24)     );
                encr[i*8+3] = (byte)(((xl << 24) >> 24)     );
                encr[i*8+4] = (byte)((xr >> 24)             );
                encr[i*8+5] = (byte)(((xr << 8) >> 24)      );
                encr[i*8+6] = (byte)(((xr << 16) >> 24)     );
                encr[i*8+7] = (byte)(((xr << 24) >> 24)     );
                i++;
            }

            char ch;

            // chLow and chHigh rebuild the two ORs that Encrypt stored in bytes 4 and 5. chLow
            // comes from the first byte of each pair and chHigh from the second.
            byte chLow = 0;
            byte chHigh = 0;

            // str is cleared before it is built, so any value the caller passed in is lost even if
            // the check fails.
            str = "";

            i=0;
            //move the data from the encr array to the str string
            while (i < origStrBLen/2)
            {
                // Rebuilds each char big-endian from offsets 6 + 2i and 7 + 2i, the reverse of
                // Encrypt's split. The bytes 00 41 give 'A'.
                ch = (char) ((encr[6+i*2] << 8) | (encr[6+i*2+1]));
                chLow = (byte)(chLow | encr[6+i*2]);
                chHigh = (byte)(chHigh | encr[6+i*2+1]);
                str = str + ch;
                i++;
            }
            // Both recomputed ORs must equal the stored bytes 4 and 5 to return DecOk. For "AB"
            // both sides are 0x00 and 0x43.
            if ((chLow == encr[4]) && (chHigh == encr[5]))
            {
                return BlowFish.DecOk;
            }
            else
            {
                // When the check fails, the partial string is discarded and
                // BadInputDataOrWrongPass is returned. encr still holds the deciphered bytes.
                str = "";
                return BlowFish.BadInputDataOrWrongPass;
            }
        } //end Decrypt



        /// <summary>
        /// The Decrypt method created decrypted bytes from the encr byte[] array.
        /// The flat array dimension is only as big as needed to decrypt the flat.
        /// </summary>
        /// <param name="encr">Encrypted data to decrypt.</param>
        /// <param name="flat">Decrypted data.</param>
        /// <returns>DecOk if decryption succeed, or; WrongPassword - wrong password, or;
        /// PasswordIsNotSet or; BadInputDataOrWrongPass or; WrongInputData</returns>
        public int DecryptBytes(ref byte[] encr, ref byte[] flat)
        {
            // As in Decrypt, the password check comes before the length check, so an object
            // without a key reports PasswordIsNotSet first.
            if (!passwSet)
            {
                    return BlowFish.PasswordIsNotSet;
            }
            // At least one 8-byte block is needed to read the length header. A null array throws
            // here.
            if (encr.GetLength(0) < 8)
            {
                //error - input data is to short
                return BlowFish.WrongInputData;
            }

            uint xl;
            uint xr;
            uint arrLen;
            int i;

            arrLen = (uint)encr.GetLength(0);

            /***********************************************
            ** First 4 bytes contains the length of the array
            ***********************************************/
            xl = (uint)encr[0] << 24;
            xl = xl | ((uint)encr[1] << 16);
            xl = xl | ((uint)encr[2] << 8);
            xl = xl | encr[3];

            xr = (uint)encr[4] << 24;
            xr = xr | ((uint)encr[5] << 16);
            xr = xr | ((uint)encr[6] << 8);
            xr = xr | encr[7];

            // Only the first block is deciphered here, into locals, to read the stored byte count
            // before anything in encr is written.
            Decipher(ref xl, ref xr);

            //the first 4 bytes contains the original len of the array
            //check the len of the decr array


            if ((6 + xl > arrLen) || (13 + xl < arrLen))
            {
                // Uses the same range test as Decrypt: n data bytes need a frame of 6 + n to 13 +
                // n bytes. Example: 5 bytes framed into 16 pass, since 11 ≤ 16 ≤ 18.
                return BlowFish.WrongPassword;
            }

            // The count is bytes, not chars, so an odd value is valid here. It comes from
            // EncryptBytes with odd-length input.
            uint origStrBLen = xl;

            i=0;
            //Decode the arrays
            while ( i<(arrLen/8))
            {
                xl = (uint) encr[i*8] << 24;
                xl = xl | ((uint)encr[i*8+1] << 16);
                xl = xl | ((uint)encr[i*8+2] << 8);
                xl = xl | encr[i*8+3];

                xr = (uint)encr[i*8+4] << 24;
                xr = xr | ((uint)encr[i*8+5] << 16);
                xr = xr | ((uint)encr[i*8+6] << 8);
                xr = xr | encr[i*8+7];

                // Overwrites encr block by block with the plaintext frame, as Decrypt does, so the
                // caller's ciphertext array is consumed.
                Decipher(ref xl, ref xr);

                encr[i*8  ] = (byte)((xl >> 24)             );
                encr[i*8+1] = (byte)(((xl << 8) >> 24)      );
                encr[i*8+2] = (byte)(((xl << 16) >> 24)     );
                encr[i*8+3] = (byte)(((xl << 24) >> 24)     );
                encr[i*8+4] = (byte)((xr >> 24)             );
                encr[i*8+5] = (byte)(((xr << 8) >> 24)      );
                encr[i*8+6] = (byte)(((xr << 16) >> 24)     );
                encr[i*8+7] = (byte)(((xr << 24) >> 24)     );
                i++;
            }

            // These rebuild the check bytes: chLow is compared with byte 4 and chHigh with byte 5
            // once the copy is done.
            byte chLow = 0;
            byte chHigh = 0;
            // flat is sized exactly to the stored byte count, which drops the header and padding.
            // Any array the caller passed in is replaced.
            flat = new byte[origStrBLen];

            i=0;
            //move the data from the encr array to the flat array
            while (i < origStrBLen/2)
            {
                // Copies pairs starting at offset 6, ORing their first bytes into chLow and their
                // second bytes into chHigh, the same way EncryptBytes filled bytes 4 and 5.
                flat[i * 2] = encr[6 + i * 2];
                flat[(i * 2) + 1] = encr[6 + (i * 2) + 1];
                chLow = (byte)(chLow | encr[6+i*2]);
                chHigh = (byte)(chHigh | encr[6+i*2+1]);
                i++;
            }
            // An odd count leaves one byte that the pair loop did not reach.
            if (origStrBLen % 2 == 1)
            {
                // For an odd count n, the leftover byte is at offset 5 + n. EncryptBytes ORed it
                // into byte 4, so it joins chLow here. Example: n = 5 reads offset 10 into
                // flat[4].
                flat[origStrBLen - 1] = encr[5 + origStrBLen];
                chLow = (byte)(chLow | encr[5 + origStrBLen]);
            }
            // Both ORs must match the stored check bytes to return DecOk. For input 41 42 43 the
            // even-index bytes 41 and 43 give 0x43 and the odd-index byte gives 0x42.
            if ((chLow == encr[4]) && (chHigh == encr[5]))
            {
                return BlowFish.DecOk;
            }
            else
            {
                // When the check fails, flat becomes null, so callers must check the status before
                // using it.
                flat = null;
                return BlowFish.BadInputDataOrWrongPass;
            }
        } //end DecryptBytes
        #endregion // Cipher, Decipher and helpers

        #region Setting password
        /// <summary>
        /// The SetPassword() function provided to give the ability to
        /// change the password to be used. Two key bytes are taken from
        /// each character of the password, then the P-array and the
        /// S-boxes are reinitialized and expanded with that key.
        /// </summary>
        /// <param name="passwd">The password.</param>
        /// <returns>PassOk if the password is setting correct, or EmptyPassword</returns>
        public int SetPassword( string passwd)
        {
            // An empty password is rejected before P and S are touched, so any earlier key stays
            // in force and passwSet keeps its value. A null password throws on Length.
            if (passwd.Length == 0)
            {
                // Key length is zero
                return BlowFish.EmptyPassword;
            }

            short j, i, a;
            uint data, datal, datar;
            byte[] key;

            // Each char gives two key bytes, so an n-character password yields a key of 2n bytes.
            short keyLen = (short)(passwd.Length * 2); //Length of the key

            //Convert passwd to the key bytes
            key = new byte[keyLen];
            for (i = 0; i < passwd.Length; i++)
            {
                char ch = passwd[i];
                // The first key byte is the char's low 8 bits. The promoted int shifted left and
                // then right by 4 comes back unchanged before the byte cast.
                key[i * 2] = (byte)((ch << 4) >> 4);
                // The second key byte is bits 4 to 11 of the char, so it shares bits 4 to 7 with
                // the first. Example: 'a' (0x61) gives 0x61 and 0x06.
                key[i * 2 + 1] = (byte)(ch >> 4);
            }

            // Resets P and S to the fixed starting tables, so a new password replaces the old key
            // instead of being mixed on top of it.
            InitializeKey();

            // a is the read position in key and cycles through it. It wraps to 0 at keyLen, so a
            // short key is repeated across the 72 bytes that the 18 P entries consume.
            a = 0;

            //x(i) ^ key
            for (i=0; i < 18; i++) {
                data = 0;
                for (j = 0; j < 4; j++){
                                // Builds a 32-bit word from four consecutive key bytes, the first
                                // byte most significant. Example: "ab" gives the key 61 06 62 06.
                                // Since four bytes fill one word and the key then restarts, every
                                // P[i] is XORed with 0x61066206.
                                data = (data << 8)  | key[a];
                                a++;
                                // The wrap is checked after every byte, not every word, so a key
                                // whose length is not a multiple of 4 still continues smoothly
                                // into the next word.
                                if (a >= keyLen) a = 0;
                }
                // XOR with the key only changes P for now. S keeps its starting values until the
                // expansion below rewrites it.
                P[i] = P [i] ^ data;
            }

            // datal and datar start at zero and are carried from one Encipher call to the next, so
            // each output depends on every earlier one.
            datal = 0;
            datar = 0;

            // Nine Encipher calls replace P two entries at a time. Each call already uses the P
            // entries that earlier calls rewrote.
            for (i = 0; i < 18; i+=2) {
                Encipher (ref datal, ref datar);
                P[i]   = datal;
                P[i+1] = datar;
            }

            // Now do the following 128 times
            for (i = 0; i < 4; i++){
                // Then 4 boxes × 128 calls = 512 more Encipher calls replace S two entries at a
                // time, continuing from the last P output. F reads the partly rewritten S as it
                // goes, giving 521 block encryptions per SetPassword.
                for (j = 0; j < 256; j += 2) {
                    Encipher (ref datal, ref datar);
                    S [i, j]     = datal;
                    S [i, j + 1] = datar;
                }
            }

            // The flag is set last, after P and S have been fully rebuilt from the new key.
            passwSet = true;
            return BlowFish.PassOk;

        } //End of SetPassword
        #endregion

        #region Init memory etc

        /// <summary>
        /// Runs the 16-round Feistel network on one 64-bit block given as two 32-bit halves and
        /// updates both through ref. Encrypt, EncryptBytes and SetPassword all call it.
        /// </summary>
        private void Encipher( ref uint xl, ref uint xr)
        {
            uint Xl = xl;
            uint Xr = xr;
            uint temp;

            // Each round XORs the left half with subkey P[i], XORs F of that result into the right
            // half, and then swaps the halves.
            for ( short i=0; i<N; i++)
            {
                Xl ^= P[i];
                // F reads S with the updated left half, so any change to S, including S changing
                // during SetPassword, changes the result.
                Xr = F(Xl) ^ Xr;
                //swap
                temp = Xl;
                Xl = Xr;
                Xr = temp;
            }
            //undo the last swap
            temp = Xl;
            // The undo restores the half order that Decipher's loop expects. The last two subkeys
            // are then added: P[16] into the right half and P[17] into the left.
            Xl = Xr;
            Xr = temp;
            Xr ^= P[N];
            Xl ^= P[N+1];

            // The work is done on local copies, and the ref parameters are written only here at
            // the end.
            xl = Xl;
            xr = Xr;
        } //end

        /// <summary>
        /// Inverts Encipher for the same P and S by running the same round structure with the
        /// subkeys in reverse order. Decrypt and DecryptBytes call it once per block.
        /// </summary>
        private void Decipher( ref uint xl, ref uint xr)
        {
            uint Xl = xl;
            uint Xr = xr;
            uint temp;
            // i runs from 17 down to 2, which is sixteen rounds over P[17] to P[2], so the subkeys
            // Encipher applied last come first.
            for ( short i=N+1; i>1; i--)
            {
                Xl ^= P[i];
                Xr = F(Xl) ^ Xr;
                //swap
                temp = Xl;
                Xl = Xr;
                Xr = temp;
            }
            //undo the last swap
            temp = Xl;
            Xl = Xr;
            Xr = temp;
            // The closing step uses P[1] on the right half and P[0] on the left, mirroring
            // Encipher's P[16] and P[17]. Swapping these two lines would stop decryption from
            // inverting encryption.
            Xr ^= P[1];
            Xl ^= P[0];

            xl = Xl;
            xr = Xr;
        } //end

        /// <summary>
        /// Loads the fixed starting values of all 18 subkeys. InitializeKey calls it first, and
        /// SetPassword later XORs key words into these values and then replaces them.
        /// </summary>
        private void InitP()
        {
            P[0] = 0x243f6a88;
            P[1] = 0x85a308d3;
            P[2] = 0x13198a2e;
            P[3] = 0x03707344;
            P[4] = 0xa4093822;
            P[5] = 0x299f31d0;
            P[6] = 0x082efa98;
            P[7] = 0xec4e6c89;
            P[8] = 0x452821e6;
            P[9] = 0x38d01377;
            P[10] = 0xbe5466cf;
            P[11] = 0x34e90c6c;
            P[12] = 0xc0ac29b7;
            P[13] = 0xc97c50dd;
            P[14] = 0x3f84d5b5;
            P[15] = 0xb5470917;
            P[16] = 0x9216d5d9;
            P[17] = 0x8979fb1b;
        }
        /// <summary>
        /// Fills columns 0 to 7 of all four S-boxes with fixed starting values. InitS2 to InitS16
        /// each cover the next 8 columns, and InitializeKey writes columns 128 to 255 itself.
        /// </summary>
        private void InitS1()
        {
            S[0, 0] = 3509652390;
            S[1, 0] = 1266315497;
            S[2, 0] = 3913112168;
            S[3, 0] = 976866871;
            S[0, 1] = 2564797868;
            S[1, 1] = 3048417604;
            S[2, 1] = 2491498743;
            S[3, 1] = 3556439503;
            S[0, 2] = 805139163;
            S[1, 2] = 3681880366;
            S[2, 2] = 4132185628;
            S[3, 2] = 2881648439;
            S[0, 3] = 3491422135;
            S[1, 3] = 3289982499;
            S[2, 3] = 2489919796;
            S[3, 3] = 1522871579;
            S[0, 4] = 3101798381;
            S[1, 4] = 2909710000;
            S[2, 4] = 1091903735;
            S[3, 4] = 1555064734;
            S[0, 5] = 1780907670;
            S[1, 5] = 1235738493;
            S[2, 5] = 1979897079;
            S[3, 5] = 1336096578;
            S[0, 6] = 3128725573;
            S[1, 6] = 2632868024;
            S[2, 6] = 3170134830;
            S[3, 6] = 3548522304;
            S[0, 7] = 4046225305;
            S[1, 7] = 2414719590;
            S[2, 7] = 3567386728;
            S[3, 7] = 2579274686;
        }
           /// <summary>
           /// Fixed starting values for columns 8 to 15 of every box, called second by
           /// InitializeKey.
           /// </summary>
           private void InitS2()
        {
            S[0, 8] = 614570311;
            S[1, 8] = 3970600049;
            S[2, 8] = 3557303409;
            S[3, 8] = 3574697629;
            S[0, 9] = 3012652279;
            S[1, 9] = 1771706367;
            S[2, 9] = 857797738;
            S[3, 9] = 3205460757;
            S[0, 10] = 134345442;
            S[1, 10] = 1449415276;
            S[2, 10] = 1136121015;
            S[3, 10] = 3593280638;
            S[0, 11] = 2240740374;
            S[1, 11] = 3266420449;
            S[2, 11] = 1342202287;
            S[3, 11] = 3338716283;
            S[0, 12] = 1667834072;
            S[1, 12] = 422970021;
            S[2, 12] = 507115054;
            S[3, 12] = 3079412587;
            S[0, 13] = 1901547113;
            S[1, 13] = 1963543593;
            S[2, 13] = 2535736646;
            S[3, 13] = 564236357;
            S[0, 14] = 2757295779;
            S[1, 14] = 2690192192;
            S[2, 14] = 337727348;
            S[3, 14] = 2993598910;
            S[0, 15] = 4103290238;
            S[1, 15] = 3826793022;
            S[2, 15] = 3213592640;
            S[3, 15] = 1781952180;
        }
           /// <summary>
           /// Fixed starting values for columns 16 to 23 of every box. SetPassword overwrites them,
           /// but F reads them while it does, so changing any value changes every derived key.
           /// </summary>
           private void InitS3()
        {
            S[0, 16] = 227898511;
            S[1, 16] = 1062508698;
            S[2, 16] = 1301675037;
            S[3, 16] = 1464380207;
            S[0, 17] = 1921955416;
            S[1, 17] = 1531092325;
            S[2, 17] = 2528481711;
            S[3, 17] = 3163844217;
            S[0, 18] = 1904987480;
            S[1, 18] = 1804592342;
            S[2, 18] = 1895095763;
            S[3, 18] = 3332601554;
            S[0, 19] = 2182433518;
            S[1, 19] = 2583117782;
            S[2, 19] = 1721773893;
            S[3, 19] = 1699332808;
            S[0, 20] = 2069144605;
            S[1, 20] = 2714934279;
            S[2, 20] = 3216771564;
            S[3, 20] = 1393555694;
            S[0, 21] = 3260701109;
            S[1, 21] = 4024971509;
            S[2, 21] = 62756741;
            S[3, 21] = 1183702653;
            S[0, 22] = 2620446009;
            S[1, 22] = 1294809318;
            S[2, 22] = 2142006736;
            S[3, 22] = 3581086237;
            S[0, 23] = 720527379;
            S[1, 23] = 4028980673;
            S[2, 23] = 835421444;
            S[3, 23] = 1288719814;
        }
         /// <summary>
         /// Fixed starting values for columns 24 to 31 of every box.
         /// </summary>
         private void InitS4()
        {
            S[0, 24] = 3318853667;
            S[1, 24] = 1289560198;
            S[2, 24] = 2531993523;
            S[3, 24] = 691649499;
            S[0, 25] = 677414384;
            S[1, 25] = 2221992742;
            S[2, 25] = 1442658625;
            S[3, 25] = 2847557200;
            S[0, 26] = 3393288472;
            S[1, 26] = 1669523910;
            S[2, 26] = 3659876326;
            S[3, 26] = 2895455976;
            S[0, 27] = 3101374703;
            S[1, 27] = 35572830;
            S[2, 27] = 2882144922;
            S[3, 27] = 3193889540;
            S[0, 28] = 2390351024;
            S[1, 28] = 157838143;
            S[2, 28] = 676362277;
            S[3, 28] = 2717570544;
            S[0, 29] = 1614419982;
            S[1, 29] = 1052438473;
            S[2, 29] = 1392781812;
            S[3, 29] = 1781354906;
            S[0, 30] = 1822297739;
            S[1, 30] = 1016535060;
            S[2, 30] = 170690266;
            S[3, 30] = 1676643554;
            S[0, 31] = 2954791486;
            S[1, 31] = 1802137761;
            S[2, 31] = 3921047035;
            S[3, 31] = 2592534050;
        }
           /// <summary>
           /// Fixed starting values for columns 32 to 39 of every box, written in the same [box,
           /// column] pattern as the other helpers.
           /// </summary>
           private void InitS5()
        {
            S[0, 32] = 3608508353;
            S[1, 32] = 1753167236;
            S[2, 32] = 1759253602;
            S[3, 32] = 3230253752;
            S[0, 33] = 3174124327;
            S[1, 33] = 1386275462;
            S[2, 33] = 3611846912;
            S[3, 33] = 1126444790;
            S[0, 34] = 2024746970;
            S[1, 34] = 3080475397;
            S[2, 34] = 1745797284;
            S[3, 34] = 2770207658;
            S[0, 35] = 1432378464;
            S[1, 35] = 2857371447;
            S[2, 35] = 664899054;
            S[3, 35] = 2633158820;
            S[0, 36] = 3864339955;
            S[1, 36] = 1040679964;
            S[2, 36] = 1329594018;
            S[3, 36] = 2210423226;
            S[0, 37] = 2857741204;
            S[1, 37] = 2145300060;
            S[2, 37] = 3901205900;
            S[3, 37] = 2615765581;
            S[0, 38] = 1464375394;
            S[1, 38] = 2390574316;
            S[2, 38] = 3045908486;
            S[3, 38] = 2414155088;
            S[0, 39] = 1676153920;
            S[1, 39] = 1461121720;
            S[2, 39] = 2062866102;
            S[3, 39] = 3127139286;
        }
           /// <summary>
           /// Fixed starting values for columns 40 to 47 of every box.
           /// </summary>
           private void InitS6()
        {
            S[0, 40] = 1439316330;
            S[1, 40] = 2956646967;
            S[2, 40] = 2865634940;
            S[3, 40] = 673620729;
            S[0, 41] = 715854006;
            S[1, 41] = 4031777805;
            S[2, 41] = 3543621612;
            S[3, 41] = 2805611233;
            S[0, 42] = 3033291828;
            S[1, 42] = 4028374788;
            S[2, 42] = 3464012697;
            S[3, 42] = 1269405062;
            S[0, 43] = 289532110;
            S[1, 43] = 33600511;
            S[2, 43] = 1080764994;
            S[3, 43] = 4015350505;
            S[0, 44] = 2706671279;
            S[1, 44] = 2920084762;
            S[2, 44] = 553557557;
            S[3, 44] = 3341807571;
            S[0, 45] = 2087905683;
            S[1, 45] = 1018524850;
            S[2, 45] = 3656615353;
            S[3, 45] = 4149409754;
            S[0, 46] = 3018724369;
            S[1, 46] = 629373528;
            S[2, 46] = 3996768171;
            S[3, 46] = 1057255273;
            S[0, 47] = 1668267050;
            S[1, 47] = 3691585981;
            S[2, 47] = 991055499;
            S[3, 47] = 2012875353;
        }
            /// <summary>
            /// Fixed starting values for columns 48 to 55 of every box. They must match the values
            /// used when data was encrypted, or that data no longer decrypts.
            /// </summary>
            private void InitS7()
        {
            S[0, 48] = 732546397;
            S[1, 48] = 3515945977;
            S[2, 48] = 499776247;
            S[3, 48] = 2162469141;
            S[0, 49] = 1947742710;
            S[1, 49] = 2091462646;
            S[2, 49] = 1265440854;
            S[3, 49] = 2276492801;
            S[0, 50] = 3462151702;
            S[1, 50] = 2486323059;
            S[2, 50] = 648242737;
            S[3, 50] = 2601117357;
            S[0, 51] = 2609353502;
            S[1, 51] = 586499841;
            S[2, 51] = 3940784050;
            S[3, 51] = 993977747;
            S[0, 52] = 2950085171;
            S[1, 52] = 988145025;
            S[2, 52] = 980351604;
            S[3, 52] = 3918593370;
            S[0, 53] = 1814351708;
            S[1, 53] = 935516892;
            S[2, 53] = 3713745714;
            S[3, 53] = 2654263191;
            S[0, 54] = 2050118529;
            S[1, 54] = 3367335476;
            S[2, 54] = 1749149687;
            S[3, 54] = 753973209;
            S[0, 55] = 680887927;
            S[1, 55] = 2599673255;
            S[2, 55] = 3396870395;
            S[3, 55] = 36408145;
        }
          /// <summary>
          /// Fixed starting values for columns 56 to 63 of every box.
          /// </summary>
          private void InitS8()
        {
            S[0, 56] = 999245976;
            S[1, 56] = 2839830854;
            S[2, 56] = 4211799374;
            S[3, 56] = 2530585658;
            S[0, 57] = 1800124847;
            S[1, 57] = 265290510;
            S[2, 57] = 3640570775;
            S[3, 57] = 25011837;
            S[0, 58] = 3300911131;
            S[1, 58] = 3972581182;
            S[2, 58] = 1161844396;
            S[3, 58] = 3520020182;
            S[0, 59] = 1713906067;
            S[1, 59] = 2759138881;
            S[2, 59] = 3125318951;
            S[3, 59] = 2088578344;
            S[0, 60] = 1641548236;
            S[1, 60] = 3795373465;
            S[2, 60] = 1431517754;
            S[3, 60] = 530523599;
            S[0, 61] = 4213287313;
            S[1, 61] = 1005194799;
            S[2, 61] = 545492359;
            S[3, 61] = 2918365339;
            S[0, 62] = 1216130144;
            S[1, 62] = 847297441;
            S[2, 62] = 4268468663;
            S[3, 62] = 1524020338;
            S[0, 63] = 1575780402;
            S[1, 63] = 406762289;
            S[2, 63] = 3499529547;
            S[3, 63] = 1518925132;
       }
           /// <summary>
           /// Fixed starting values for columns 64 to 71 of every box.
           /// </summary>
           private void InitS9()
        {
            S[0, 64] = 4018429277;
            S[1, 64] = 1314163512;
            S[2, 64] = 1437099964;
            S[3, 64] = 3760827505;
            S[0, 65] = 3917837745;
            S[1, 65] = 1332590856;
            S[2, 65] = 2702547544;
            S[3, 65] = 3759777254;
            S[0, 66] = 3693486850;
            S[1, 66] = 1866599683;
            S[2, 66] = 3433638243;
            S[3, 66] = 1202760957;
            S[0, 67] = 3949271944;
            S[1, 67] = 4127851711;
            S[2, 67] = 2581715763;
            S[3, 67] = 3985898139;
            S[0, 68] = 596196993;
            S[1, 68] = 750260880;
            S[2, 68] = 2787789398;
            S[3, 68] = 3906192525;
            S[0, 69] = 3549867205;
            S[1, 69] = 613907577;
            S[2, 69] = 1060185593;
            S[3, 69] = 674977740;
            S[0, 70] = 258830323;
            S[1, 70] = 1450815602;
            S[2, 70] = 1593081372;
            S[3, 70] = 4174734889;
            S[0, 71] = 2213823033;
            S[1, 71] = 3165620655;
            S[2, 71] = 2418618748;
            S[3, 71] = 2031300136;
        }
            /// <summary>
            /// Fixed starting values for columns 72 to 79 of every box.
            /// </summary>
            private void InitS10()
        {
            S[0, 72] = 772490370;
            S[1, 72] = 3734664991;
            S[2, 72] = 4260947970;
            S[3, 72] = 2019492241;
            S[0, 73] = 2760122372;
            S[1, 73] = 3650291728;
            S[2, 73] = 69676912;
            S[3, 73] = 3983892565;
            S[0, 74] = 1774776394;
            S[1, 74] = 3012275730;
            S[2, 74] = 2159744348;
            S[3, 74] = 4153806404;
            S[0, 75] = 2652871518;
            S[1, 75] = 3704569646;
            S[2, 75] = 86519011;
            S[3, 75] = 3822280332;
            S[0, 76] = 566650946;
            S[1, 76] = 1427272223;
            S[2, 76] = 2512459080;
            S[3, 76] = 352677332;
            S[0, 77] = 4142492826;
            S[1, 77] = 778793252;
            S[2, 77] = 3838209314;
            S[3, 77] = 2297720250;
            S[0, 78] = 1728879713;
            S[1, 78] = 1343938022;
            S[2, 78] = 1220612927;
            S[3, 78] = 60907813;
            S[0, 79] = 2882767088;
            S[1, 79] = 2676280711;
            S[2, 79] = 3339683548;
            S[3, 79] = 90501309;
        }
         /// <summary>
         /// Fixed starting values for columns 80 to 87 of every box.
         /// </summary>
         private void InitS11()
        {
            S[0, 80] = 1783734482;
            S[1, 80] = 2052605720;
            S[2, 80] = 133810670;
            S[3, 80] = 3286998549;
            S[0, 81] = 3629395816;
            S[1, 81] = 1946737175;
            S[2, 81] = 1090789135;
            S[3, 81] = 1016092578;
            S[0, 82] = 2517608232;
            S[1, 82] = 3164576444;
            S[2, 82] = 1078426020;
            S[3, 82] = 2535922412;
            S[0, 83] = 2874225571;
            S[1, 83] = 3914038668;
            S[2, 83] = 1569222167;
            S[3, 83] = 2839152426;
            S[0, 84] = 1861159788;
            S[1, 84] = 3967478842;
            S[2, 84] = 845107691;
            S[3, 84] = 457141659;
            S[0, 85] = 326777828;
            S[1, 85] = 3682934266;
            S[2, 85] = 3583754449;
            S[3, 85] = 509813237;
            S[0, 86] = 3124490320;
            S[1, 86] = 1661551462;
            S[2, 86] = 4072456591;
            S[3, 86] = 4120667899;
            S[0, 87] = 2130389656;
            S[1, 87] = 3294938066;
            S[2, 87] = 1091646820;
            S[3, 87] = 652014361;
        }
             /// <summary>
             /// Fixed starting values for columns 88 to 95 of every box.
             /// </summary>
             private void InitS12()
        {
            S[0, 88] = 2716951837;
            S[1, 88] = 4011595847;
            S[2, 88] = 628848692;
            S[3, 88] = 1966332200;
            S[0, 89] = 967770486;
            S[1, 89] = 840292616;
            S[2, 89] = 1613405280;
            S[3, 89] = 2975202805;
            S[0, 90] = 1724537150;
            S[1, 90] = 3712170807;
            S[2, 90] = 3757631651;
            S[3, 90] = 55981186;
            S[0, 91] = 2185432712;
            S[1, 91] = 616741398;
            S[2, 91] = 526609435;
            S[3, 91] = 2327461051;
            S[0, 92] = 2364442137;
            S[1, 92] = 312560963;
            S[2, 92] = 236106946;
            S[3, 92] = 676427537;
            S[0, 93] = 1164943284;
            S[1, 93] = 711312465;
            S[2, 93] = 48312990;
            S[3, 93] = 3255491064;
            S[0, 94] = 2105845187;
            S[1, 94] = 1351876610;
            S[2, 94] = 2942717905;
            S[3, 94] = 2882294119;
            S[0, 95] = 998989502;
            S[1, 95] = 322626781;
            S[2, 95] = 3402727701;
            S[3, 95] = 3433927263;
        }
          /// <summary>
          /// Fixed starting values for columns 96 to 103 of every box.
          /// </summary>
          private void InitS13()
        {
            S[0, 96] = 3765401048;
            S[1, 96] = 1910503582;
            S[2, 96] = 1797494240;
            S[3, 96] = 1307055953;
            S[0, 97] = 2244026483;
            S[1, 97] = 271666773;
            S[2, 97] = 859738849;
            S[3, 97] = 942726286;
            S[0, 98] = 1075463327;
            S[1, 98] = 2175563734;
            S[2, 98] = 992217954;
            S[3, 98] = 933058658;
            S[0, 99] = 1455516326;
            S[1, 99] = 1594956187;
            S[2, 99] = 4005476642;
            S[3, 99] = 2468411793;
            S[0, 100] = 1322494562;
            S[1, 100] = 70604529;
            S[2, 100] = 2243076622;
            S[3, 100] = 3933900994;
            S[0, 101] = 910128902;
            S[1, 101] = 3617834859;
            S[2, 101] = 3870952857;
            S[3, 101] = 4215176142;
            S[0, 102] = 469688178;
            S[1, 102] = 1007753275;
            S[2, 102] = 3732016268;
            S[3, 102] = 1361170020;
            S[0, 103] = 1117454909;
            S[1, 103] = 1495573769;
            S[2, 103] = 765654824;
            S[3, 103] = 2001714738;
        }
          /// <summary>
          /// Fixed starting values for columns 104 to 111 of every box.
          /// </summary>
          private void InitS14()
        {
            S[0, 104] = 936433444;
            S[1, 104] = 4069517037;
            S[2, 104] = 3490871365;
            S[3, 104] = 2830558078;
            S[0, 105] = 3490320968;
            S[1, 105] = 2549218298;
            S[2, 105] = 2511836413;
            S[3, 105] = 3274259782;
            S[0, 106] = 3675253459;
            S[1, 106] = 2663038764;
            S[2, 106] = 1685915746;
            S[3, 106] = 1222529897;
            S[0, 107] = 1240580251;
            S[1, 107] = 504708206;
            S[2, 107] = 3888969200;
            S[3, 107] = 1679025792;
            S[0, 108] = 122909385;
            S[1, 108] = 2263041392;
            S[2, 108] = 1414112111;
            S[3, 108] = 2729314320;
            S[0, 109] = 2157517691;
            S[1, 109] = 3941167025;
            S[2, 109] = 2273134842;
            S[3, 109] = 3714953764;
            S[0, 110] = 634681816;
            S[1, 110] = 2249088522;
            S[2, 110] = 3281911079;
            S[3, 110] = 1770335741;
            S[0, 111] = 4142456567;
            S[1, 111] = 1514023603;
            S[2, 111] = 4080962846;
            S[3, 111] = 151462246;
        }
            /// <summary>
            /// Fixed starting values for columns 112 to 119 of every box.
            /// </summary>
            private void InitS15()
        {
            S[0, 112] = 3825094682;
            S[1, 112] = 1998579484;
            S[2, 112] = 172450625;
            S[3, 112] = 3013232138;
            S[0, 113] = 3061402683;
            S[1, 113] = 1312622330;
            S[2, 113] = 2569994100;
            S[3, 113] = 1682292957;
            S[0, 114] = 2540495037;
            S[1, 114] = 694541497;
            S[2, 114] = 980381355;
            S[3, 114] = 1483529935;
            S[0, 115] = 79693498;
            S[1, 115] = 2582060303;
            S[2, 115] = 4109958455;
            S[3, 115] = 471910574;
            S[0, 116] = 3249098678;
            S[1, 116] = 2151582166;
            S[2, 116] = 2819808352;
            S[3, 116] = 1539241949;
            S[0, 117] = 1084186820;
            S[1, 117] = 1382467621;
            S[2, 117] = 2716589560;
            S[3, 117] = 458788160;
            S[0, 118] = 1583128258;
            S[1, 118] = 776784248;
            S[2, 118] = 2568741196;
            S[3, 118] = 3436315007;
            S[0, 119] = 426386531;
            S[1, 119] = 2618340202;
            S[2, 119] = 3681446669;
            S[3, 119] = 1807016891;
        }
         /// <summary>
         /// Fixed starting values for columns 120 to 127 of every box, the last range covered by a
         /// helper before InitializeKey continues at 128.
         /// </summary>
         private void InitS16()
        {
            S[0, 120] = 1761308591;
            S[1, 120] = 3323268794;
            S[2, 120] = 3329971472;
            S[3, 120] = 3718408830;
            S[0, 121] = 1047286709;
            S[1, 121] = 2497899128;
            S[2, 121] = 1835478071;
            S[3, 121] = 978976581;
            S[0, 122] = 322548459;
            S[1, 122] = 2784771155;
            S[2, 122] = 660984891;
            S[3, 122] = 1043663428;
            S[0, 123] = 995290223;
            S[1, 123] = 503983604;
            S[2, 123] = 3704678404;
            S[3, 123] = 3165965781;
            S[0, 124] = 1845252383;
            S[1, 124] = 4076293799;
            S[2, 124] = 4045999559;
            S[3, 124] = 1927990952;
            S[0, 125] = 2603652396;
            S[1, 125] = 907881277;
            S[2, 125] = 3422617507;
            S[3, 125] = 4200891579;
            S[0, 126] = 3431023940;
            S[1, 126] = 423175695;
            S[2, 126] = 3040415634;
            S[3, 126] = 2372276910;
            S[0, 127] = 2942221577;
            S[1, 127] = 432175456;
            S[2, 127] = 1762651403;
            S[3, 127] = 3208408903;
        }
         //end

        private void InitializeKey()
        {
            // Restores P and then S to their fixed starting values. The constructor calls it once
            // and SetPassword calls it before each new key, so no state from an earlier password
            // carries over.
            InitP();
            InitS1();
            InitS2();
            InitS3();
            InitS4();
            InitS5();
            InitS6();
            InitS7();
            InitS8();
            InitS9();
            InitS10();
            InitS11();
            InitS12();
            InitS13();
            InitS14();
            InitS15();
            InitS16();
            // Columns 128 to 255 of all four boxes are written here directly rather than through a
            // helper. Together with InitS1 to InitS16, this sets each of the 1024 S entries once.
            S[0, 128] = 3202600964;
            S[1, 128] = 1378068232;
            S[2, 128] = 1719377915;
            S[3, 128] = 3533431907;
            S[0, 129] = 3727903485;
            S[1, 129] = 4145222326;
            S[2, 129] = 3470491036;
            S[3, 129] = 1412390302;
            S[0, 130] = 1712269319;
            S[1, 130] = 3954048622;
            S[2, 130] = 2693910283;
            S[3, 130] = 2931980059;
            S[0, 131] = 422464435;
            S[1, 131] = 3938656102;
            S[2, 131] = 3642056355;
            S[3, 131] = 4132332400;
            S[0, 132] = 3234572375;
            S[1, 132] = 3820766613;
            S[2, 132] = 3138596744;
            S[3, 132] = 1947078029;
            S[0, 133] = 1170764815;
            S[1, 133] = 2793130115;
            S[2, 133] = 1364962596;
            S[3, 133] = 3881505623;
            S[0, 134] = 3523960633;
            S[1, 134] = 2977904593;
            S[2, 134] = 2073328063;
            S[3, 134] = 4168226417;
            S[0, 135] = 3117677531;
            S[1, 135] = 26017576;
            S[2, 135] = 1983633131;
            S[3, 135] = 2941484381;
            S[0, 136] = 1434042557;
            S[1, 136] = 3274890735;
            S[2, 136] = 926494387;
            S[3, 136] = 1077988104;
            S[0, 137] = 442511882;
            S[1, 137] = 3194772133;
            S[2, 137] = 3423689081;
            S[3, 137] = 1320477388;
            S[0, 138] = 3600875718;
            S[1, 138] = 1700274565;
            S[2, 138] = 2150032023;
            S[3, 138] = 886195818;
            S[0, 139] = 1076654713;
            S[1, 139] = 1756076034;
            S[2, 139] = 4096667949;
            S[3, 139] = 18198404;
            S[0, 140] = 1738483198;
            S[1, 140] = 4006520079;
            S[2, 140] = 1749200295;
            S[3, 140] = 3786409000;
            S[0, 141] = 4213154764;
            S[1, 141] = 3677328699;
            S[2, 141] = 3328846651;
            S[3, 141] = 2509781533;
            S[0, 142] = 2393238008;
            S[1, 142] = 720338349;
            S[2, 142] = 309677260;
            S[3, 142] = 112762804;
            S[0, 143] = 3677496056;
            S[1, 143] = 1533947780;
            S[2, 143] = 2016342300;
            S[3, 143] = 3463356488;
            S[0, 144] = 1014306527;
            S[1, 144] = 354530856;
            S[2, 144] = 1779581495;
            S[3, 144] = 1866414978;
            S[0, 145] = 4251020053;
            S[1, 145] = 688349552;
            S[2, 145] = 3079819751;
            S[3, 145] = 891333506;
            S[0, 146] = 793779912;
            S[1, 146] = 3973924725;
            S[2, 146] = 111262694;
            S[3, 146] = 18488651;
            S[0, 147] = 2902807211;
            S[1, 147] = 1637815568;
            S[2, 147] = 1274766160;
            S[3, 147] = 661792760;
            S[0, 148] = 842905082;
            S[1, 148] = 332179504;
            S[2, 148] = 443224088;
            S[3, 148] = 1628790961;
            S[0, 149] = 4246964064;
            S[1, 149] = 3949051286;
            S[2, 149] = 298511866;
            S[3, 149] = 3885187036;
            S[0, 150] = 1395751752;
            S[1, 150] = 53804574;
            S[2, 150] = 1025883608;
            S[3, 150] = 3141171499;
            S[0, 151] = 1040244610;
            S[1, 151] = 2852348879;
            S[2, 151] = 3806446537;
            S[3, 151] = 876946877;
            S[0, 152] = 2656851899;
            S[1, 152] = 3044236432;
            S[2, 152] = 1145181785;
            S[3, 152] = 2693282273;
            S[0, 153] = 3396308128;
            S[1, 153] = 1282449977;
            S[2, 153] = 168956806;
            S[3, 153] = 1372485963;
            S[0, 154] = 445077038;
            S[1, 154] = 3583942155;
            S[2, 154] = 3641502830;
            S[3, 154] = 791857591;
            S[0, 155] = 3742853595;
            S[1, 155] = 3416972820;
            S[2, 155] = 3584813610;
            S[3, 155] = 2686433993;
            S[0, 156] = 3577915638;
            S[1, 156] = 4006381244;
            S[2, 156] = 1689216846;
            S[3, 156] = 3759982718;
            S[0, 157] = 679411651;
            S[1, 157] = 1617046695;
            S[2, 157] = 3666258015;
            S[3, 157] = 3167212022;
            S[0, 158] = 2892444358;
            S[1, 158] = 2628476075;
            S[2, 158] = 3200248200;
            S[3, 158] = 3472953795;
            S[0, 159] = 2354009459;
            S[1, 159] = 3002303598;
            S[2, 159] = 1692713982;
            S[3, 159] = 2716379847;
            S[0, 160] = 1767581616;
            S[1, 160] = 1686838959;
            S[2, 160] = 2646376535;
            S[3, 160] = 445679433;
            S[0, 161] = 3150600392;
            S[1, 161] = 431878346;
            S[2, 161] = 4042768518;
            S[3, 161] = 3561995674;
            S[0, 162] = 3791627101;
            S[1, 162] = 2686675385;
            S[2, 162] = 1618508792;
            S[3, 162] = 3504004811;
            S[0, 163] = 3102740896;
            S[1, 163] = 1700445008;
            S[2, 163] = 1610833997;
            S[3, 163] = 3574258232;
            S[0, 164] = 284835224;
            S[1, 164] = 1080580658;
            S[2, 164] = 3523052358;
            S[3, 164] = 54117162;
            S[0, 165] = 4246832056;
            S[1, 165] = 1009431731;
            S[2, 165] = 4130873264;
            S[3, 165] = 3331405415;
            S[0, 166] = 1258075500;
            S[1, 166] = 832498133;
            S[2, 166] = 2001055236;
            S[3, 166] = 2381918588;
            S[0, 167] = 768725851;
            S[1, 167] = 3223435511;
            S[2, 167] = 3610705100;
            S[3, 167] = 3769707343;
            S[0, 168] = 2589189241;
            S[1, 168] = 2605976345;
            S[2, 168] = 2202168115;
            S[3, 168] = 4154350007;
            S[0, 169] = 3069724005;
            S[1, 169] = 2271191193;
            S[2, 169] = 4028541809;
            S[3, 169] = 1140177722;
            S[0, 170] = 3532540348;
            S[1, 170] = 2516031870;
            S[2, 170] = 2961195399;
            S[3, 170] = 4074052095;
            S[0, 171] = 1274779536;
            S[1, 171] = 1648197032;
            S[2, 171] = 1006657119;
            S[3, 171] = 668550556;
            S[0, 172] = 3789419226;
            S[1, 172] = 4164389018;
            S[2, 172] = 2006996926;
            S[3, 172] = 3214352940;
            S[0, 173] = 2764799539;
            S[1, 173] = 2548247927;
            S[2, 173] = 3186142756;
            S[3, 173] = 367459370;
            S[0, 174] = 1660621633;
            S[1, 174] = 300782431;
            S[2, 174] = 1430667929;
            S[3, 174] = 261225585;
            S[0, 175] = 3471099624;
            S[1, 175] = 375919233;
            S[2, 175] = 3210227297;
            S[3, 175] = 2610173221;
            S[0, 176] = 4011903706;
            S[1, 176] = 238389289;
            S[2, 176] = 1314452623;
            S[3, 176] = 4209349473;
            S[0, 177] = 913787905;
            S[1, 177] = 3353747414;
            S[2, 177] = 4074634658;
            S[3, 177] = 3468074219;
            S[0, 178] = 3497959166;
            S[1, 178] = 2531188641;
            S[2, 178] = 4101304120;
            S[3, 178] = 3265815641;
            S[0, 179] = 737222580;
            S[1, 179] = 2019080857;
            S[2, 179] = 2273951170;
            S[3, 179] = 314222801;
            S[0, 180] = 2514213453;
            S[1, 180] = 1475708069;
            S[2, 180] = 1399257539;
            S[3, 180] = 3066103646;
            S[0, 181] = 2928710040;
            S[1, 181] = 455242339;
            S[2, 181] = 3367210612;
            S[3, 181] = 3808782860;
            S[0, 182] = 3937242737;
            S[1, 182] = 2609103871;
            S[2, 182] = 3027628629;
            S[3, 182] = 282218597;
            S[0, 183] = 1804850592;
            S[1, 183] = 448939670;
            S[2, 183] = 1190975929;
            S[3, 183] = 3406013506;
            S[0, 184] = 3499020752;
            S[1, 184] = 3451063019;
            S[2, 184] = 2062231137;
            S[3, 184] = 3773591054;
            S[0, 185] = 2949064160;
            S[1, 185] = 1395535956;
            S[2, 185] = 2333990788;
            S[3, 185] = 379116347;
            S[0, 186] = 2386320175;
            S[1, 186] = 2413381860;
            S[2, 186] = 2221543033;
            S[3, 186] = 1285071038;
            S[0, 187] = 2390070455;
            S[1, 187] = 1841049896;
            S[2, 187] = 2438960610;
            S[3, 187] = 846784868;
            S[0, 188] = 2415321851;
            S[1, 188] = 1491858159;
            S[2, 188] = 1181637006;
            S[3, 188] = 2669647154;
            S[0, 189] = 4061277028;
            S[1, 189] = 885456874;
            S[2, 189] = 548689776;
            S[3, 189] = 3771962079;
            S[0, 190] = 2290661394;
            S[1, 190] = 4264095073;
            S[2, 190] = 2362791313;
            S[3, 190] = 3550491691;
            S[0, 191] = 2416832540;
            S[1, 191] = 4001119347;
            S[2, 191] = 3372408396;
            S[3, 191] = 2305946142;
            S[0, 192] = 1336762016;
            S[1, 192] = 1565136089;
            S[2, 192] = 3104550113;
            S[3, 192] = 453669953;
            S[0, 193] = 1754252060;
            S[1, 193] = 3898914787;
            S[2, 193] = 3145860560;
            S[3, 193] = 1268987020;
            S[0, 194] = 3520065937;
            S[1, 194] = 1108368660;
            S[2, 194] = 296247880;
            S[3, 194] = 3317592352;
            S[0, 195] = 3014181293;
            S[1, 195] = 540939232;
            S[2, 195] = 1970579870;
            S[3, 195] = 3279303384;
            S[0, 196] = 791618072;
            S[1, 196] = 1173283510;
            S[2, 196] = 3078560182;
            S[3, 196] = 3744833421;
            S[0, 197] = 3188594551;
            S[1, 197] = 2745871338;
            S[2, 197] = 3769228297;
            S[3, 197] = 2610507566;
            S[0, 198] = 3933548030;
            S[1, 198] = 3681308437;
            S[2, 198] = 1714227617;
            S[3, 198] = 3859509063;
            S[0, 199] = 2332172193;
            S[1, 199] = 4207628240;
            S[2, 199] = 3291629107;
            S[3, 199] = 266596637;
            S[0, 200] = 3852520463;
            S[1, 200] = 3343053890;
            S[2, 200] = 3898220290;
            S[3, 200] = 3847019092;
            S[0, 201] = 3043980520;
            S[1, 201] = 4016749493;
            S[2, 201] = 166772364;
            S[3, 201] = 517658769;
            S[0, 202] = 413987798;
            S[1, 202] = 1699691293;
            S[2, 202] = 1251581989;
            S[3, 202] = 3462560207;
            S[0, 203] = 3465142937;
            S[1, 203] = 1103962373;
            S[2, 203] = 493813264;
            S[3, 203] = 3443424879;
            S[0, 204] = 3030929376;
            S[1, 204] = 3625875870;
            S[2, 204] = 448347421;
            S[3, 204] = 370717030;
            S[0, 205] = 4245938359;
            S[1, 205] = 2256883143;
            S[2, 205] = 195405023;
            S[3, 205] = 4247526661;
            S[0, 206] = 2093235073;
            S[1, 206] = 3830138730;
            S[2, 206] = 2709975567;
            S[3, 206] = 2224018117;
            S[0, 207] = 3534596313;
            S[1, 207] = 1031889488;
            S[2, 207] = 677966185;
            S[3, 207] = 4143653529;
            S[0, 208] = 375366246;
            S[1, 208] = 3479347698;
            S[2, 208] = 3703036547;
            S[3, 208] = 4112773975;
            S[0, 209] = 2157278981;
            S[1, 209] = 1535977030;
            S[2, 209] = 1463355134;
            S[3, 209] = 2788324899;
            S[0, 210] = 2479649556;
            S[1, 210] = 4236805024;
            S[2, 210] = 2715995803;
            S[3, 210] = 2477274417;
            S[0, 211] = 555357303;
            S[1, 211] = 3251091107;
            S[2, 211] = 1338867538;
            S[3, 211] = 1456262402;
            S[0, 212] = 3870105701;
            S[1, 212] = 2132092099;
            S[2, 212] = 1343315457;
            S[3, 212] = 2901442914;
            S[0, 213] = 2008414854;
            S[1, 213] = 1774941330;
            S[2, 213] = 2802222074;
            S[3, 213] = 1517677493;
            S[0, 214] = 3344188149;
            S[1, 214] = 1199868427;
            S[2, 214] = 2684532164;
            S[3, 214] = 1846949527;
            S[0, 215] = 4221384143;
            S[1, 215] = 1452454533;
            S[2, 215] = 233230375;
            S[3, 215] = 2295493580;
            S[0, 216] = 3956125452;
            S[1, 216] = 157007616;
            S[2, 216] = 2599980071;
            S[3, 216] = 3734397586;
            S[0, 217] = 2067696032;
            S[1, 217] = 2904115357;
            S[2, 217] = 2000651841;
            S[3, 217] = 2176403920;
            S[0, 218] = 3594591187;
            S[1, 218] = 342012276;
            S[2, 218] = 3277868038;
            S[3, 218] = 1280348187;
            S[0, 219] = 2921233993;
            S[1, 219] = 595725824;
            S[2, 219] = 1638401717;
            S[3, 219] = 1908823572;
            S[0, 220] = 2428461;
            S[1, 220] = 1480756522;
            S[2, 220] = 4028070440;
            S[3, 220] = 3871786941;
            S[0, 221] = 544322398;
            S[1, 221] = 206960106;
            S[2, 221] = 3237316320;
            S[3, 221] = 846861322;
            S[0, 222] = 577241275;
            S[1, 222] = 497939518;
            S[2, 222] = 6314154;
            S[3, 222] = 1172426758;
            S[0, 223] = 1471733935;
            S[1, 223] = 591360097;
            S[2, 223] = 819756386;
            S[3, 223] = 3287448474;
            S[0, 224] = 610547355;
            S[1, 224] = 863170706;
            S[2, 224] = 300326615;
            S[3, 224] = 3383383037;
            S[0, 225] = 4027169054;
            S[1, 225] = 2375253569;
            S[2, 225] = 590932579;
            S[3, 225] = 1655181056;
            S[0, 226] = 1432588573;
            S[1, 226] = 3596610801;
            S[2, 226] = 1405279636;
            S[3, 226] = 3139813346;
            S[0, 227] = 1507829418;
            S[1, 227] = 1814182875;
            S[2, 227] = 3267499572;
            S[3, 227] = 901632758;
            S[0, 228] = 2025931657;
            S[1, 228] = 2094937945;
            S[2, 228] = 3150704214;
            S[3, 228] = 1897031941;
            S[0, 229] = 3646575487;
            S[1, 229] = 3421402208;
            S[2, 229] = 2428286686;
            S[3, 229] = 2986607138;
            S[0, 230] = 545086370;
            S[1, 230] = 1082520231;
            S[2, 230] = 3959192993;
            S[3, 230] = 3066810236;
            S[0, 231] = 48609733;
            S[1, 231] = 3463918190;
            S[2, 231] = 3461946742;
            S[3, 231] = 3447102507;
            S[0, 232] = 2200306550;
            S[1, 232] = 2785509508;
            S[2, 232] = 1862657033;
            S[3, 232] = 1393639104;
            S[0, 233] = 1653985193;
            S[1, 233] = 435703966;
            S[2, 233] = 1266418056;
            S[3, 233] = 373351379;
            S[0, 234] = 298326376;
            S[1, 234] = 3908032597;
            S[2, 234] = 963775037;
            S[3, 234] = 950779232;
            S[0, 235] = 1316178497;
            S[1, 235] = 1641649973;
            S[2, 235] = 2089974820;
            S[3, 235] = 625454576;
            S[0, 236] = 3007786442;
            S[1, 236] = 2842273706;
            S[2, 236] = 2263052895;
            S[3, 236] = 3124240540;
            S[0, 237] = 2064951626;
            S[1, 237] = 3305899714;
            S[2, 237] = 1917689273;
            S[3, 237] = 4148612726;
            S[0, 238] = 458293330;
            S[1, 238] = 1510255612;
            S[2, 238] = 448879540;
            S[3, 238] = 2007998917;
            S[0, 239] = 2589141269;
            S[1, 239] = 2148256476;
            S[2, 239] = 3550394620;
            S[3, 239] = 544563296;
            S[0, 240] = 3591329599;
            S[1, 240] = 2655287854;
            S[2, 240] = 3981727096;
            S[3, 240] = 2244738638;
            S[0, 241] = 3164325604;
            S[1, 241] = 3276092548;
            S[2, 241] = 150775221;
            S[3, 241] = 2330496472;
            S[0, 242] = 727753846;
            S[1, 242] = 4258621189;
            S[2, 242] = 3627908307;
            S[3, 242] = 2058025392;
            S[0, 243] = 2179363840;
            S[1, 243] = 236887753;
            S[2, 243] = 1303187396;
            S[3, 243] = 1291430526;
            S[0, 244] = 146436021;
            S[1, 244] = 3681803219;
            S[2, 244] = 508620638;
            S[3, 244] = 424198748;
            S[0, 245] = 1461446943;
            S[1, 245] = 274041037;
            S[2, 245] = 2975983352;
            S[3, 245] = 50039436;
            S[0, 246] = 4069977195;
            S[1, 246] = 1734335097;
            S[2, 246] = 2726630617;
            S[3, 246] = 29584100;
            S[0, 247] = 705550613;
            S[1, 247] = 3815195456;
            S[2, 247] = 1817252668;
            S[3, 247] = 3605783033;
            S[0, 248] = 3059967265;
            S[1, 248] = 3317970021;
            S[2, 248] = 1876281319;
            S[3, 248] = 2429876329;
            S[0, 249] = 3887724982;
            S[1, 249] = 1899903192;
            S[2, 249] = 1457606340;
            S[3, 249] = 2791104160;
            S[0, 250] = 4281599278;
            S[1, 250] = 1026095262;
            S[2, 250] = 908771278;
            S[3, 250] = 1057563949;
            S[0, 251] = 3313849956;
            S[1, 251] = 4050517792;
            S[2, 251] = 3720792119;
            S[3, 251] = 3255363231;
            S[0, 252] = 1404054877;
            S[1, 252] = 356393447;
            S[2, 252] = 3617206836;
            S[3, 252] = 3075367218;
            S[0, 253] = 2845806497;
            S[1, 253] = 2410691914;
            S[2, 253] = 2455994898;
            S[3, 253] = 3463963227;
            S[0, 254] = 146425753;
            S[1, 254] = 3873677099;
            S[2, 254] = 1729034894;
            S[3, 254] = 1469046755;
            S[0, 255] = 1854211946;
            S[1, 255] = 3682840055;
            S[2, 255] = 1080033504;
            S[3, 255] = 985887462;
        } //end
        #endregion //functions etc
    } //end class
}
