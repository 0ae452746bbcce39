/*
 * Collects the outcome of one validation run. Valid starts true, and every Error or
 * ErrorWithPosition call sets it false for good, adding the same entry to both Results and Errors.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ValidationResult
{
  public bool Valid;
  public List<ValidationResultEntry> Results;

  public ValidationResult() {
    Results = new List<ValidationResultEntry>();
    Errors = new List<ValidationResultEntry>();
    Valid = true;
  }

  public List<ValidationResultEntry> Errors;

  public void Validate() {
    // A passing check is recorded in Results only, so Errors holds nothing but failures.
    Results.Add(new ValidationResultEntry { Valid = true });
  }

  public void Error(string message) {
    Valid = false;

    var result = new ValidationResultEntry {
      Valid = false,
      ErrorString = message,
      HasPosition = false
    };

    Results.Add(result);
    Errors.Add(result);
  }

  /// <summary>
  /// Works like Error, but sets HasPosition so readers know ErrorPosition is meaningful.
  /// </summary>
  public void ErrorWithPosition(string message, Vector3 position) {
    Valid = false;

    var result = new ValidationResultEntry {
      Valid = false,
      ErrorString = message,
      ErrorPosition = position,
      HasPosition = true
    };

    Results.Add(result);
    Errors.Add(result);
  }
}
