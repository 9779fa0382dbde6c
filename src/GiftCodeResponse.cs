/*
 * Result of a gift code request: a status, a message and a diamond count.
 */
using UnityEngine;

public class GiftCodeResponse
{
    public Status status;
    public string message;
    public int diamond;

    public enum Status
	{
		Ok,
		NoCode,
		Invalid,
		Failed,
		Expired,
		Unknown,
	}
}
