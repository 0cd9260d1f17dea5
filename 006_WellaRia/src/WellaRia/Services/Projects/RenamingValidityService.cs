/*
 * Accepts a name only if it is not blank, has no characters the platform forbids in file names,
 * and does not end in a space or period.
 */
using System.IO;  
  
namespace WellaRia.Services.Projects;  
  
public static class RenamingValidityService {  
    public static bool ItemNameIsValid(string name) {
        if (string.IsNullOrWhiteSpace(name)) {  
            return false;  
        }  
  
        if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0) {  
            return false;  
        }  
  
        if (name.EndsWith(' ') || name.EndsWith('.')) {  
            return false;  
        }  
  
        return true;  
    }  
}
