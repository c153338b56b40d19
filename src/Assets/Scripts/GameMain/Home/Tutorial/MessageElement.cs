/*
 * Pairs a speaker name with an array of message content strings.
 */
using UnityEngine;

public class MessageElement
{
  public string speakerName { get; set; }
  public string[] contents { get; set; }
}
