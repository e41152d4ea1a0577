/*
 * Exposes a static Generate method that takes no input and has an empty body.
 */
using UnityEngine;

public class GenerateStaticBatch {

    public static void Generate () {

    }

}
